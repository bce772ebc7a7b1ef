// Stands in for OpenTK's WinForms GLControl (assembly OpenTK.GLControl), which no registry
// serves. A WinForms control that draws with OpenGL: its context is made through GLX on the
// X display of Mono's WinForms, in the default visual that Mono gives the control's window, and
// OpenTK's GL bindings are loaded from it. Only the members the histogram calls.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OpenTK.Graphics;

namespace OpenTK
{
    /// <summary>
    /// A control whose window OpenGL draws into: MakeCurrent binds the context to the window on
    /// the calling thread, SwapBuffers shows what was drawn.
    /// </summary>
    public class GLControl : UserControl
    {
        /// <summary>
        /// OpenTK's handle to the first context, through which it loaded the GL entry points; they
        /// serve every context.
        /// </summary>
        private static GraphicsContext _bindings;

        private readonly IntPtr _display;
        private IntPtr _context;
        private bool _vSync = true;

        /// <summary>
        /// Makes the context at once, so that GL calls made before the window exists find their
        /// entry points; until the window is made they draw nothing.
        /// </summary>
        public GLControl()
        {
            // The window is left to OpenGL: WinForms paints no background over it.
            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);

            Type x11 = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");
            _display = x11 == null ? IntPtr.Zero
                : (IntPtr)x11.GetField("DisplayHandle", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            if (_display == IntPtr.Zero)
            {
                throw new PlatformNotSupportedException("GLControl needs Mono's WinForms on an X display.");
            }

            XVisualInfo template = new XVisualInfo();
            template.VisualID = XVisualIDFromVisual(XDefaultVisual(_display, XDefaultScreen(_display)));
            int count;
            IntPtr visual = XGetVisualInfo(_display, VisualIDMask, ref template, out count);
            _context = glXCreateContext(_display, visual, IntPtr.Zero, true);
            XFree(visual);
            if (_context == IntPtr.Zero)
            {
                throw new GraphicsContextException("glXCreateContext gave no context for the default visual.");
            }
            if (_bindings == null)
            {
                // OpenTK loads the entry points through a current context: a window of the
                // default visual, never shown, serves for it.
                IntPtr window = XCreateSimpleWindow(_display, XDefaultRootWindow(_display), 0, 0, 1, 1, 0, IntPtr.Zero, IntPtr.Zero);
                glXMakeCurrent(_display, window, _context);
                _bindings = new GraphicsContext(new ContextHandle(_context), glXGetProcAddressARB,
                    () => new ContextHandle(glXGetCurrentContext()));
                glXMakeCurrent(_display, IntPtr.Zero, IntPtr.Zero);
                XDestroyWindow(_display, window);
            }
        }

        /// <summary>
        /// Whether SwapBuffers waits for the display's vertical retrace.
        /// </summary>
        public bool VSync
        {
            get { return _vSync; }
            set
            {
                _vSync = value;
                if (glXGetCurrentContext() == _context)
                {
                    ApplySwapInterval();
                }
            }
        }

        /// <summary>
        /// Makes the context current on the calling thread, drawing into this control's window
        /// (made here if it is not yet).
        /// </summary>
        public void MakeCurrent()
        {
            if (!glXMakeCurrent(_display, Handle, _context))
            {
                throw new GraphicsContextException("glXMakeCurrent failed.");
            }
        }

        /// <summary>
        /// Shows the back buffer that was drawn into.
        /// </summary>
        public void SwapBuffers()
        {
            glXSwapBuffers(_display, Handle);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            MakeCurrent();
            ApplySwapInterval();
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (glXGetCurrentContext() == _context)
            {
                glXMakeCurrent(_display, IntPtr.Zero, IntPtr.Zero);
            }
            base.OnHandleDestroyed(e);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_context != IntPtr.Zero)
            {
                glXDestroyContext(_display, _context);
                _context = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Sets the swap interval of the current context through GLX_MESA_swap_control, where
        /// the driver has it.
        /// </summary>
        private void ApplySwapInterval()
        {
            IntPtr swapInterval = glXGetProcAddressARB("glXSwapIntervalMESA");
            if (swapInterval != IntPtr.Zero)
            {
                Marshal.GetDelegateForFunctionPointer<SwapIntervalMESA>(swapInterval)(_vSync ? 1 : 0);
            }
        }

        private delegate int SwapIntervalMESA(int interval);

        private const int VisualIDMask = 0x1;

        [StructLayout(LayoutKind.Sequential)]
        private struct XVisualInfo
        {
            public IntPtr Visual;
            public IntPtr VisualID;
            public int Screen;
            public int Depth;
            public int Class;
            public IntPtr RedMask;
            public IntPtr GreenMask;
            public IntPtr BlueMask;
            public int ColormapSize;
            public int BitsPerRgb;
        }

        [DllImport("libX11.so.6")]
        private static extern int XDefaultScreen(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XDefaultVisual(IntPtr display, int screen);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XVisualIDFromVisual(IntPtr visual);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XGetVisualInfo(IntPtr display, int mask, ref XVisualInfo template, out int count);

        [DllImport("libX11.so.6")]
        private static extern int XFree(IntPtr data);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XCreateSimpleWindow(IntPtr display, IntPtr parent, int x, int y, uint width, uint height,
            uint borderWidth, IntPtr border, IntPtr background);

        [DllImport("libX11.so.6")]
        private static extern int XDestroyWindow(IntPtr display, IntPtr window);

        [DllImport("libGL.so.1")]
        private static extern IntPtr glXCreateContext(IntPtr display, IntPtr visualInfo, IntPtr shareList, bool direct);

        [DllImport("libGL.so.1")]
        private static extern void glXDestroyContext(IntPtr display, IntPtr context);

        [DllImport("libGL.so.1")]
        private static extern bool glXMakeCurrent(IntPtr display, IntPtr drawable, IntPtr context);

        [DllImport("libGL.so.1")]
        private static extern IntPtr glXGetCurrentContext();

        [DllImport("libGL.so.1")]
        private static extern void glXSwapBuffers(IntPtr display, IntPtr drawable);

        [DllImport("libGL.so.1")]
        private static extern IntPtr glXGetProcAddressARB(string name);
    }
}
