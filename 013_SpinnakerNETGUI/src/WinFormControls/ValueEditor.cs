using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using SpinnakerNET.GenApi;
using NodeType = SpinnakerNET.GUI.WinFormControls.PropertySpec.NodeType;

namespace SpinnakerNET.GUI.WinFormControls
{
    /// <summary>
    /// Drop-down editor of a PropertyBag's float, integer and command properties: a slider over
    /// the node's range (frmFloat), or an execute button (frmCommand). The value it returns goes to
    /// the bag's SetValue handlers; a cancelled edit returns the value unchanged.
    /// </summary>
    class ValueEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            PropertySpec spec = (context?.PropertyDescriptor as PropertyBag.PropertySpecDescriptor)?.GetItem();
            IWindowsFormsEditorService service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (spec == null || service == null || spec.IsReadOnly)
            {
                return value;
            }

            if (spec.InterfaceType == NodeType.ICommand)
            {
                using (frmCommand form = new frmCommand())
                {
                    form._wfes = service;
                    // A form stays hidden where it is placed until it is shown, and Mono's
                    // drop-down does not show it.
                    form.Visible = true;
                    service.DropDownControl(form);
                    // A new string differs from the shown one, so the grid hands it on and the
                    // command runs.
                    return form.CanExecute ? (object)spec.InternalName : value;
                }
            }

            using (frmFloat form = new frmFloat())
            {
                form._wfes = service;
                if (spec.InterfaceType == NodeType.IFloat)
                {
                    IFloat node = spec.NodeMap.GetNode<IFloat>(spec.InternalName);
                    form.INodeType = NodeType.IFloat;
                    SetRange(form, node.Min, node.Max, node.Value);
                    form.lbl_unit.Text = node.Unit;
                }
                else
                {
                    IInteger node = spec.NodeMap.GetNode<IInteger>(spec.InternalName);
                    form.INodeType = NodeType.IIntegerNode;
                    form.Increment = node.Increment;
                    SetRange(form, node.Min, node.Max, node.Value);
                }
                // Shown once its values are set: showing runs its Load, which puts BarValue in the
                // text box.
                form.Visible = true;
                service.DropDownControl(form);
                if (form.Cancelled)
                {
                    return value;
                }
                return spec.InterfaceType == NodeType.IFloat ? (object)form.BarValue : (object)(int)form.BarValue;
            }
        }

        private static void SetRange(frmFloat form, double min, double max, double current)
        {
            form.Min = (float)min;
            form.Max = (float)max;
            form.trackBar1.Minimum = (int)Math.Max(int.MinValue, Math.Ceiling(min));
            form.trackBar1.Maximum = (int)Math.Min(int.MaxValue, Math.Floor(max));
            form.trackBar1.Value = Math.Min(form.trackBar1.Maximum, Math.Max(form.trackBar1.Minimum, (int)current));
            form.BarValue = (float)current;
        }
    }
}
