/*
 * Shows an ECG strip of up to 12 seconds around one RR complex of a recording. LoadFragmentECG
 * must run first: it reads the raw points from 4 s before to 8 s after the chosen beat, filters
 * each channel into dRealData and sets startPocket and endPocket. DrawECG then draws that buffer
 * on canvas1 over a 5 mm grid at 25 mm/s. DrawECG also depends on canvas1_SizeChanged having
 * stored the canvas size in szCanvas1. Beat markers above the traces come from patData's RR
 * position and interval lists, walking outward from indexPointMaxMinHR.
 */
using PatientData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Linq;
using Filter;
using System.Globalization;

namespace HolterExecute
{
    public partial class Rhythmogram : UserControl
    {
        private PatientData.PatientData patData;
        private string sNameFile;
        Filter.Filterd filtr;
        /// <summary>
        /// Last known canvas size, written only by canvas1_SizeChanged; it stays 0 x 0 until the
        /// first layout pass.
        /// </summary>
        Size szCanvas1 = new Size(0, 0);
        /// <summary>
        /// Gain multiplier for the traces: DrawECG uses 0.1 * zoom * dAmplif pixels per data unit.
        /// </summary>
        public double dAmplif;
        double[] dmm = new double[] { 5.0, 2.0 };
        /// <summary>
        /// One filtered array per channel. The outer array must already hold at least
        /// m_iNumChannels slots, because LoadFragmentECG only fills the inner arrays.
        /// </summary>
        private double[][] dRealData;
        /// <summary>
        /// Point indices bounding the loaded window; startPocket is inclusive and endPocket
        /// exclusive.
        /// </summary>
        int startPocket;
        int endPocket;
        /// <summary>
        /// Index into the RR lists of the beat the window is centred on.
        /// </summary>
        int indexPointMaxMinHR;
        private Polyline polyline1;
        /// <summary>
        /// Lead captions by channel index; there are 12 entries.
        /// </summary>
        string[] s = new string[] { " I ", " II", "III", "AVR", "AVL", "AVF", " V1", " V2", " V3", " V4", " V5", " V6" };
        public Rhythmogram()
        {
            InitializeComponent();
        }
        public void DrawECG()
        {
            canvas1.Children.Clear();
            Point[] p;
            // WPF units are 1/96 inch, so this is pixels per millimetre (about 3.78), and zoom * 5
            // is one 5 mm grid cell.
            double zoom = 96.0 / 25.4;
            Rectangle rect = new Rectangle();
            rect.StrokeThickness = 1;
            rect.Stroke = Brushes.Black;
            // The frame is rounded down to whole 5 mm cells, less one cell for the top-left
            // margin: a 600 px tall canvas gives ny = 31 and a height of 30 cells, about 567 px.
            int ny = (int)(szCanvas1.Height / (zoom * 5));
            rect.Height = (ny - 1) * zoom * 5;
            // From here ny holds the width cell count, which drives the vertical grid lines; it is
            // reset to the height count before the horizontal ones.
            ny = (int)(szCanvas1.Width / (zoom * 5));
            rect.Width = (ny - 1) * zoom * 5;
            canvas1.Children.Add(rect);
            Canvas.SetLeft(rect, zoom * 5);
            Canvas.SetTop(rect, zoom * 5);
            // Pixels per point at 25 mm/s: with 250 points per second this is 25 * 3.78 / 250,
            // about 0.38 px.
            double perX = 25f * zoom / patData.nPointInSecond;
            Line lineL;
            for (int ii = 1; ii < ny; ii++)
            {
                lineL = new Line();
                lineL.Stroke = Brushes.LightGray;
                lineL.StrokeThickness = 1;
                lineL.X1 = ii * (zoom * 5);
                lineL.X2 = ii * (zoom * 5);
                lineL.Y1 = zoom * 5;
                lineL.Y2 = zoom * 5 + rect.Height;
                canvas1.Children.Add(lineL);
            }
            ny = (int)(szCanvas1.Height / (zoom * 5));
            for (int ii = 1; ii < ny; ii++)
            {
                lineL = new Line();
                lineL.Stroke = Brushes.LightGray;
                lineL.StrokeThickness = 1;
                lineL.Y1 = ii * (zoom * 5);
                lineL.Y2 = ii * (zoom * 5);
                lineL.X1 = zoom * 5;
                lineL.X2 = zoom * 5 + rect.Width;
                canvas1.Children.Add(lineL);
            }
            Label lbStr1 = new Label();
            lbStr1.FontSize = 16;
            lbStr1.Content = "25 мм/сек";
            canvas1.Children.Add(lbStr1);
            Canvas.SetLeft(lbStr1, (zoom * 5 + rect.Width - 100));
            Canvas.SetTop(lbStr1, (zoom * 5 + rect.Height - 30));

            lbStr1 = new Label();
            lbStr1.FontSize = 16;
            DateTime dtBase = new DateTime(patData.WriteYear, patData.WriteMonth, patData.WriteDay,
                patData.WriteHour, patData.WriteMinute, 0);
            // Integer division truncates the offset to whole seconds before it is added to the
            // recording start.
            DateTime dtRead = dtBase.AddSeconds(startPocket / patData.nPointInSecond);
            lbStr1.Content = dtRead.ToString("T", CultureInfo.CreateSpecificCulture("ru-RU"));
            canvas1.Children.Add(lbStr1);
            Canvas.SetLeft(lbStr1, zoom * 11);
            Canvas.SetTop(lbStr1, (zoom * 5));

            double koeff = perX;
            double ky = 1;
            // Each channel gets an equal horizontal band of the frame, and its baseline is the
            // middle of that band.
            double dstHegY = (rect.Height) / (patData.m_iNumChannels);
            IEnumerable<double> children = dRealData.Select(element => element.Max() - element.Min());
            double maxVal = children.Max();
            // With dAmplif 1, a value of 100 rises 100 * 0.378 px, that is 10 mm.
            ky = 0.1 * zoom * dAmplif;
            for (int ii = 0; ii < patData.m_iNumChannels; ii++)
            {
                polyline1 = new Polyline();
                polyline1.Stroke = Brushes.Black;
                polyline1.StrokeThickness = 1.0;
                // Traces start 22 px right of the frame edge. Only as many points as fit the
                // remaining width are drawn; shorter data is drawn in full.
                int ny1 = Math.Min((int)((rect.Width - 22) / koeff), dRealData[ii].Length);
                p = new Point[ny1];
                double minV = dRealData[ii].Min();
                double maxV = dRealData[ii].Max();

                for (int iii = 0; iii < p.Length; iii++)
                {
                    if (iii >= p.Length) break;
                    p[iii].X = zoom * 5 + 22 + iii * koeff;
                    // Values are subtracted because canvas Y grows downward, so positive values
                    // rise.
                    p[iii].Y = zoom * 5 + dstHegY * (ii + 1) - dstHegY / 2 - dRealData[ii][iii] * ky;
                }
                polyline1.Points = new PointCollection(p);

                canvas1.Children.Add(polyline1);
                lbStr1 = new Label();
                lbStr1.Padding = new Thickness(0);
                lbStr1.FontSize = 12;
                // The caption is taken by channel index, so more than twelve channels would index
                // past s.
                lbStr1.Content = s[ii];
                canvas1.Children.Add(lbStr1);
                Canvas.SetLeft(lbStr1, 0);
                Canvas.SetTop(lbStr1, (zoom * 5 + dstHegY * (ii + 1) - dstHegY / 2));

                // Calibration pulse at the left of the band: a 10 px wide step 100 data units
                // high, so its height shows the current vertical scale.
                polyline1 = new Polyline();
                polyline1.Stroke = Brushes.Black;
                polyline1.StrokeThickness = 1.0;
                p = new Point[6];
                p[0].X = zoom * 5;
                p[0].Y = zoom * 5 + dstHegY * (ii + 1) - dstHegY / 2;
                p[1].X = zoom * 5 + 5;
                p[1].Y = zoom * 5 + dstHegY * (ii + 1) - dstHegY / 2;
                p[2].X = zoom * 5 + 5;
                p[2].Y = zoom * 5 + dstHegY * (ii + 1) - dstHegY / 2 - 100 * ky;
                p[3].X = zoom * 5 + 15;
                p[3].Y = zoom * 5 + dstHegY * (ii + 1) - dstHegY / 2 - 100 * ky;
                p[4].X = zoom * 5 + 15;
                p[4].Y = zoom * 5 + dstHegY * (ii + 1) - dstHegY / 2;
                p[5].X = zoom * 5 + 20;
                p[5].Y = zoom * 5 + dstHegY * (ii + 1) - dstHegY / 2;
                polyline1.Points = new PointCollection(p);
                canvas1.Children.Add(polyline1);
            }
            // First walk back from the centre beat while positions are still at or after
            // startPocket, then forward from the next beat up to endPocket. Markers use the same
            // points-to-pixels factor as the traces.
            int k1 = indexPointMaxMinHR;

            while (patData.PositionRRcomlexes[k1] >= startPocket)
            {
                lbStr1 = new Label();
                lbStr1.Padding = new Thickness(2);
                lbStr1.FontSize = 12;
                lbStr1.Content = patData.IntervalRRcomlexes[k1].ToString();
                canvas1.Children.Add(lbStr1);
                Canvas.SetLeft(lbStr1, zoom * 5 + 20 + (patData.PositionRRcomlexes[k1] - startPocket) * koeff);
                Canvas.SetTop(lbStr1, 1);

                lineL = new Line();
                lineL.Stroke = Brushes.Gray;
                lineL.StrokeThickness = 1;
                lineL.Y1 = 2;
                lineL.Y2 = 15;
                lineL.X1 = zoom * 5 + 20 + (patData.PositionRRcomlexes[k1] - startPocket) * koeff;
                lineL.X2 = zoom * 5 + 20 + (patData.PositionRRcomlexes[k1] - startPocket) * koeff;
                canvas1.Children.Add(lineL);

                // Breaking once k1 drops below 0 stops the walk at the first entry, so the while
                // test never reads index -1.
                k1--;
                if (k1 < 0)
                    break;
            }
            k1 = indexPointMaxMinHR + 1;
            // The count check keeps the forward walk inside the list when the window reaches past
            // the last beat.
            while (k1 < patData.IntervalRRcomlexes.Count && patData.PositionRRcomlexes[k1] <= endPocket)
            {
                lbStr1 = new Label();
                lbStr1.Padding = new Thickness(2);
                lbStr1.FontSize = 12;
                lbStr1.Content = patData.IntervalRRcomlexes[k1].ToString();
                canvas1.Children.Add(lbStr1);
                Canvas.SetLeft(lbStr1, zoom * 5 + 20 + (patData.PositionRRcomlexes[k1] - startPocket) * koeff);
                Canvas.SetTop(lbStr1, 1);

                lineL = new Line();
                lineL.Stroke = Brushes.Gray;
                lineL.StrokeThickness = 1;
                lineL.Y1 = 2;
                lineL.Y2 = 15;
                lineL.X1 = zoom * 5 + 20 + (patData.PositionRRcomlexes[k1] - startPocket) * koeff;
                lineL.X2 = zoom * 5 + 20 + (patData.PositionRRcomlexes[k1] - startPocket) * koeff;
                canvas1.Children.Add(lineL);
                k1++;
            }
        }
        /// <summary>
        /// Returns true after filling dRealData for the window; on any exception it shows the
        /// message and returns false.
        /// </summary>
        public bool LoadFragmentECG()
        {
            bool bret = false;
            FileStream fs1 = null;
            try
            {
                fs1 = File.OpenRead(sNameFile);
                // Example with 250 points per second and a beat at 10000: the window runs from
                // 9000 to 12000, which is 3000 points. For beats near the beginning, start is
                // clamped to 0 and the window gets shorter.
                startPocket = patData.PositionRRcomlexes[indexPointMaxMinHR] - (patData.nPointInSecond * 4);
                if (startPocket < 0) startPocket = 0;
                endPocket = patData.PositionRRcomlexes[indexPointMaxMinHR] + patData.nPointInSecond * 8;
                // Each point takes 25 bytes after a 516-byte prefix, so the seek lands on point
                // startPocket. If the file ends early, the unread tail of data stays zero.
                fs1.Seek(516 + startPocket * 25, SeekOrigin.Begin);
                byte[] data = new byte[(endPocket - startPocket) * 25];
                fs1.Read(data, 0, (endPocket - startPocket) * 25);
                // The trend length is three seconds of points; the filters are configured and
                // switched on before any point is pushed.
                filtr.InitTrend(patData.nPointInSecond * 3);
                filtr.SetFilterOnOff(255, 256, true);
                filtr.ReInitFilters();
                short si;
                for (int k = 0; k < patData.m_iNumChannels; k++)
                {
                    dRealData[k] = new double[endPocket - startPocket];
                    int kk = 0;
                    for (int j = 0; j < (endPocket - startPocket); j++)
                    {
                        // Within a point, channel k is a 16-bit value at byte 1 + 2k.
                        si = BitConverter.ToInt16(data, (j * 25) + 1 + k * 2);
                        double di = Convert.ToDouble(si);
                        filtr.PushToConteinerFilters(k, ref di);
                        double diTrend = 0;
                        // A value is stored only when the trend filter returns nonzero, so kk can
                        // lag j and the array may end in zeros; the guard keeps kk inside the
                        // array.
                        if (filtr.PushToTrendFilters(k, ref di, ref diTrend, 2 + 44) != 0)
                        {
                            if (kk >= dRealData[k].Length) break;
                            dRealData[k][kk] = di;
                            kk++;
                        }
                    }
                }
                bret = true;
            }
            catch (Exception e_)
            {
                MessageBox.Show(e_.Message);
                return bret;
            }
            finally
            {
                // Runs on success and failure alike: the file is closed and the filters are
                // switched back off.
                if (fs1 != null) fs1.Close();
                filtr.SetFilterOnOff(255, 256, false);
            }
            return bret;
        }
        /// <summary>
        /// Keeps szCanvas1 current; DrawECG sizes its frame and grid from it.
        /// </summary>
        private void canvas1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            szCanvas1.Width = e.NewSize.Width;
            szCanvas1.Height = e.NewSize.Height;
        }

    }
}
