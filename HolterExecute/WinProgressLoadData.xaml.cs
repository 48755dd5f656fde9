/*
 * Progress window for data loading. The constructor sets the message, wait cursor and step count,
 * and callers advance the bar with AddStepProgress.
 */
using System;
using System.Windows;
using System.Windows.Threading;


namespace HolterExecute
{
    public partial class WinProgressLoadData : Window
    {
        DispatcherTimer timer2 = new DispatcherTimer();
        public WinProgressLoadData(string sTextMessage, int nSteps)
        {
            InitializeComponent();

            this.Cursor = System.Windows.Input.Cursors.Wait;
            label1.Content = sTextMessage;
            progressBar1.Maximum = nSteps;
            labelAllRR.Content = nSteps * 10;
            labelScanRR.Content = 0;
        }
        public void AddStepProgress(int nStep)
        {
            // A step is applied only if the bar stays below Maximum, so it never fills. The
            // counter shows Value times 10, matching the nSteps * 10 total.
            if ((progressBar1.Value + nStep) < progressBar1.Maximum)
                progressBar1.Value += nStep;
            labelScanRR.Content = progressBar1.Value * 10;
        }
        public void ReInitProgress(string s)
        {
            // Only the bar is reset; the string is ignored and the scanned counter keeps its value
            // until the next step.
            progressBar1.Value = 0;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            timer2.Tick += new EventHandler(timer2_Tick);
            timer2.Interval = new TimeSpan(0, 0, 0, 1);
        }

        private void timer2_Tick(object sender, EventArgs e)
        {

        }
    }
}
