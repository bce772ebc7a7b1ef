/*
 * Exercises image-side parts of the GUI library that need no camera: the histogram control's row
 * and column statistics, the LUT spline helpers, QueueSet and LockBitmap. The histogram test makes
 * PumpedContext current before building the control. Its BackgroundWorker then posts progress into
 * a queue, which StatisticsOf drains on the test thread while it keeps feeding the same frame.
 * Pixel values come from a small Bitmap. The ManagedImages are never written, and their pixel
 * format, colour or mono, decides which channels are filled.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using SpinnakerNET;
using SpinnakerNET.GUI.WinFormControls;
using SpinnakerNET.GUI.WPFControls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The GUI library's image side that loads under Mono: the histogram's row and column
    /// statistics, the LUT spline, the recorder's frame queue and the bitmap reader.
    /// </summary>
    public class GUIImageTests
    {
        /// <summary>
        /// Stands for the UI thread's message loop: the histogram's worker posts its steps here,
        /// and the test runs them on its own thread.
        /// </summary>
        internal sealed class PumpedContext : SynchronizationContext
        {
            /// <summary>
            /// Callbacks posted from any thread wait here until Pump runs them; ConcurrentQueue
            /// lets the worker enqueue while the test thread dequeues.
            /// </summary>
            private readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                // Callback and state are captured together, so Pump runs each one with the state
                // it was posted with.
                _posted.Enqueue(() => d(state));
            }

            public void Pump()
            {
                Action action;
                // Drains until empty, so a callback posted before the queue runs dry also runs in
                // this call.
                while (_posted.TryDequeue(out action))
                {
                    action();
                }
            }
        }

        /// <summary>
        /// Feeds the histogram the frame, as the capture thread does with each frame, until its
        /// worker reports row/column statistics that match.
        /// </summary>
        private static RowColStats StatisticsOf(HistogramControlInternal histogram, PumpedContext ui, IManagedImage image, Bitmap bitmap,
            Func<RowColStats, bool> match)
        {
            RowColStats result = null;
            // The control's private _worker field is read through reflection; if the field is
            // absent, GetField returns null and the GetValue call throws.
            BackgroundWorker worker = (BackgroundWorker)typeof(HistogramControlInternal)
                .GetField("_worker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(histogram);
            // Only stats that pass match are kept, so reports for an earlier mode or frame format
            // are skipped until the wanted one arrives; a later match overwrites an earlier one.
            ProgressChangedEventHandler capture = (sender, e) =>
            {
                RowColStats stats = e.UserState as RowColStats;
                if (stats != null && match(stats))
                {
                    result = stats;
                }
            };
            worker.ProgressChanged += capture;
            Stopwatch waited = Stopwatch.StartNew();
            // Every 20 ms the frame is fed again and the queue pumped, for up to 20 seconds;
            // ProgressChanged runs during ui.Pump on this thread, so result needs no lock.
            while (result == null && waited.ElapsedMilliseconds < 20000)
            {
                histogram.UpdateCameraImage(image, bitmap);
                Thread.Sleep(20);
                ui.Pump();
            }
            // The handler is removed before the assert, so a failed wait leaves nothing attached
            // to the worker for a later call.
            worker.ProgressChanged -= capture;
            Assert.NotNull(result);
            return result;
        }

        /// <summary>
        /// The records, one per row or column, as (max, min, mean) triples.
        /// </summary>
        private static void AssertRecords(RowColChannelStats stats, params double[] maxMinMean)
        {
            // Three values per record, so 6 values mean 2 records; each value is compared to 3
            // decimal places.
            Assert.Equal(maxMinMean.Length / 3, stats.mean.Count);
            for (int i = 0; i < stats.mean.Count; i++)
            {
                Assert.Equal(maxMinMean[3 * i], stats.max[i], 3);
                Assert.Equal(maxMinMean[3 * i + 1], stats.min[i], 3);
                Assert.Equal(maxMinMean[3 * i + 2], stats.mean[i], 3);
            }
        }

        [Fact]
        public void HistogramComputesRowAndColumnStatisticsPerChannel()
        {
            // 4 x 2 pixels: row 0 rises evenly, row 1 is black, white, purple and green.
            Color[,] pixels =
            {
                { Color.FromArgb(10, 20, 30), Color.FromArgb(50, 60, 70), Color.FromArgb(90, 100, 110), Color.FromArgb(130, 140, 150) },
                { Color.FromArgb(0, 0, 0), Color.FromArgb(255, 255, 255), Color.FromArgb(200, 0, 100), Color.FromArgb(0, 200, 50) }
            };
            Bitmap bitmap = new Bitmap(4, 2, PixelFormat.Format24bppRgb);
            for (int y = 0; y < 2; y++)
            {
                for (int x = 0; x < 4; x++)
                {
                    bitmap.SetPixel(x, y, pixels[y, x]);
                }
            }
            ManagedImage colorImage = new ManagedImage();
            // Only size and format of these frames reach the histogram: RGB8 gives red, green,
            // blue and grey, while Mono8 gives grey alone.
            colorImage.ResetImage(4, 2, 0, 0, PixelFormatEnums.RGB8);
            ManagedImage monoImage = new ManagedImage();
            monoImage.ResetImage(4, 2, 0, 0, PixelFormatEnums.Mono8);
            // Grey is the luma 0.299 R + 0.587 G + 0.114 B of each column's two pixels.
            double[] greyColumns = { 18.15, 0, 9.075, 255, 58.15, 156.575, 98.15, 71.2, 84.675, 138.15, 123.1, 130.625 };

            SynchronizationContext previous = SynchronizationContext.Current;
            PumpedContext ui = new PumpedContext();
            WindowsFormsSynchronizationContext.AutoInstall = false;
            // PumpedContext is made current before the control is built, and AutoInstall is off so
            // that creating WinForms controls does not replace it with a
            // WindowsFormsSynchronizationContext.
            SynchronizationContext.SetSynchronizationContext(ui);
            HistogramControlInternal histogram = null;
            try
            {
                // After construction, tab index 1 and the row radio button are selected, putting
                // the statistics in row mode.
                histogram = new HistogramControlInternal();
                ((TabControl)histogram.Controls.Find("m_tabPageControl", true)[0]).SelectedIndex = 1;
                ((RadioButton)histogram.Controls.Find("m_rowRadioButton", true)[0]).Checked = true;

                // A colour frame checks every channel; one record per row, over its 4 pixels.
                RowColStats rows = StatisticsOf(histogram, ui, colorImage, bitmap, stats => stats.Grey.mean.Count == 2);
                // Red row 1 is 0, 255, 200, 0: max 255, min 0, mean 455 / 4 = 113.75.
                AssertRecords(rows.Red, 130, 10, 70, 255, 0, 113.75);
                AssertRecords(rows.Green, 140, 20, 80, 255, 0, 113.75);
                AssertRecords(rows.Blue, 150, 30, 90, 255, 0, 101.25);
                // Grey row 0's mean is the luma of the row's mean colour (70, 80, 90): 20.93 +
                // 46.96 + 10.26 = 78.15, since luma is linear.
                AssertRecords(rows.Grey, 138.15, 18.15, 78.15, 255, 0, 112.325);

                // One record per column, over its 2 pixels.
                ((RadioButton)histogram.Controls.Find("m_columnRadioButton", true)[0]).Checked = true;
                // After switching to columns, match waits for four grey records, so leftover row
                // reports are ignored.
                RowColStats columns = StatisticsOf(histogram, ui, colorImage, bitmap, stats => stats.Grey.mean.Count == 4);
                AssertRecords(columns.Red, 10, 0, 5, 255, 50, 152.5, 200, 90, 145, 130, 0, 65);
                AssertRecords(columns.Green, 20, 0, 10, 255, 60, 157.5, 100, 0, 50, 200, 140, 170);
                AssertRecords(columns.Blue, 30, 0, 15, 255, 70, 162.5, 110, 100, 105, 150, 50, 100);
                // Column 0 worked: the luma of (10, 20, 30) is 2.99 + 11.74 + 3.42 = 18.15 and
                // black gives 0, so max 18.15, min 0, mean 9.075.
                AssertRecords(columns.Grey, greyColumns);

                // A mono frame leaves grey the only channel.
                RowColStats mono = StatisticsOf(histogram, ui, monoImage, bitmap, stats => stats.Red.mean.Count == 0);
                // The mono frame is still in column mode, so grey matches the colour frame's
                // columns while red, green and blue stay empty.
                Assert.Empty(mono.Green.mean);
                Assert.Empty(mono.Blue.mean);
                AssertRecords(mono.Grey, greyColumns);
            }
            finally
            {
                // Context and AutoInstall are restored before the control is cleaned up, and
                // Cleanup runs before Dispose.
                SynchronizationContext.SetSynchronizationContext(previous);
                WindowsFormsSynchronizationContext.AutoInstall = true;
                if (histogram != null)
                {
                    histogram.Cleanup();
                    histogram.Dispose();
                }
            }
        }

        [Fact]
        public void LutSplineRunsThroughItsKeyPointsAndKeepsLinesStraight()
        {
            // Tangents per point step: the ends take the one-sided difference, the others half
            // the difference of their neighbours.
            Assert.Equal(new float[] { 200, 25, 27.5f, 205 }, MathUtilities.GetTangentPoints(new float[] { 0, 200, 50, 255 }, 4));

            // Worked tangents: the ends give 200 - 0 = 200 and 255 - 50 = 205, the inner points
            // (50 - 0) / 2 = 25 and (255 - 200) / 2 = 27.5.
            float[] x = { 0, 85, 170, 255 };
            float[] curve = { 0, 200, 50, 255 };
            float[] tangents = MathUtilities.GetTangentPoints(curve, 4);
            for (int i = 0; i < 4; i++)
            {
                // At each key point x[i], the curve equals curve[i] to 3 decimal places.
                Assert.Equal(curve[i], MathUtilities.SplineFunction(x, curve, tangents, x[i], 4), 3);
            }
            // Outside the key points the curve keeps the nearer end's value.
            Assert.Equal(0, MathUtilities.SplineFunction(x, curve, tangents, -10, 4));
            Assert.Equal(255, MathUtilities.SplineFunction(x, curve, tangents, 300, 4));

            // Evenly spaced points on a line give the line between them.
            float[] identity = { 0, 85, 170, 255 };
            // Here every tangent is 85, one step of the line per index, so the curve between
            // points is the line itself: 127.5, halfway between 85 and 170, gives 127.5.
            float[] lineTangents = MathUtilities.GetTangentPoints(identity, 4);
            foreach (float at in new float[] { 10, 100, 127.5f, 200, 250 })
            {
                Assert.Equal(at, MathUtilities.SplineFunction(x, identity, lineTangents, at, 4), 3);
            }
        }

        [Fact]
        public void QueueSetKeepsOrderAndHoldsEachItemOnce()
        {
            QueueSet<string> queue = new QueueSet<string>();
            Assert.True(queue.Enqueue("a"));
            Assert.True(queue.Enqueue("b"));
            // A second 'a' while one is still held is refused with false and leaves the order
            // unchanged.
            Assert.False(queue.Enqueue("a"));
            Assert.True(queue.Enqueue("c"));
            Assert.Equal(new[] { "a", "b", "c" }, queue.ToArray());

            Assert.Equal("a", queue.Dequeue());
            // Once taken out, an item may come in again, at the end.
            Assert.True(queue.Enqueue("a"));
            Assert.Equal(new[] { "b", "c", "a" }, queue.ToArray());
            Assert.Equal(3, queue.Count);

            // Clear empties both the order and the membership, so 'b' is accepted again
            // afterwards.
            queue.Clear();
            Assert.Equal(0, queue.Count);
            // Dequeue on an empty queue throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => queue.Dequeue());
            Assert.True(queue.Enqueue("b"));
        }

        [Fact]
        public void LockBitmapReadsPixelsOfEachDepth()
        {
            Color[] colors = { Color.FromArgb(255, 10, 20, 30), Color.FromArgb(128, 200, 100, 0), Color.FromArgb(255, 1, 2, 3) };
            // Each format is written through SetPixel on row 1 and read back through LockBitmap.
            foreach (PixelFormat format in new[] { PixelFormat.Format24bppRgb, PixelFormat.Format32bppArgb })
            {
                Bitmap bitmap = new Bitmap(3, 2, format);
                for (int i = 0; i < 3; i++)
                {
                    bitmap.SetPixel(i, 1, colors[i]);
                }
                LockBitmap locked = new LockBitmap(bitmap);
                locked.LockBits();
                for (int i = 0; i < 3; i++)
                {
                    // 24-bit pixels have no alpha, so the half-transparent colour reads back with
                    // alpha 255 and its RGB unchanged; 32-bit ARGB keeps alpha 128.
                    Color expected = format == PixelFormat.Format24bppRgb ? Color.FromArgb(255, colors[i]) : colors[i];
                    Assert.Equal(expected.ToArgb(), locked.GetPixel(i, 1).ToArgb());
                }
                // x = 3 and y = 2 are each one past the 3 x 2 bitmap and throw
                // IndexOutOfRangeException.
                Assert.Throws<IndexOutOfRangeException>(() => locked.GetPixel(3, 1));
                Assert.Throws<IndexOutOfRangeException>(() => locked.GetPixel(0, 2));
                locked.UnlockBits();
            }

            // 8-bit pixels are palette indices.
            Bitmap indexed = new Bitmap(2, 1, PixelFormat.Format8bppIndexed);
            // Palette returns a copy, so entries 0 and 7 are set on it and then assigned back.
            ColorPalette palette = indexed.Palette;
            palette.Entries[0] = Color.Black;
            palette.Entries[7] = Color.FromArgb(255, 0, 128, 255);
            indexed.Palette = palette;
            // SetPixel refuses indexed formats, so the index bytes 0 and 7 are copied straight
            // into row 0.
            BitmapData data = indexed.LockBits(new Rectangle(0, 0, 2, 1), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            Marshal.Copy(new byte[] { 0, 7 }, 0, data.Scan0, 2);
            indexed.UnlockBits(data);
            LockBitmap lockedIndexed = new LockBitmap(indexed);
            lockedIndexed.LockBits();
            // Index 0 reads back as black and index 7 as its palette colour.
            Assert.Equal(Color.Black.ToArgb(), lockedIndexed.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.FromArgb(255, 0, 128, 255).ToArgb(), lockedIndexed.GetPixel(1, 0).ToArgb());
            lockedIndexed.UnlockBits();
        }
    }
}
