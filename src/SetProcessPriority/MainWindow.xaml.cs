/*
 * Polls for running processes whose name matches the process text box and moves each to the
 * priority class chosen in the combo box, logging what it read and changed. The button toggles a
 * DispatcherTimer, and the tick handler does all the work. Each tick clears the log, checks every
 * match and, if none was found, replaces the log with a not-found line.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace SetProcessPriority
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// DispatcherTimer raises Tick on the UI thread, so the handler can write to the window's
        /// controls directly.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        public MainWindow()
        {
            InitializeComponent();

            dispatcherTimer.Tick += dispatcherTimer_Tick;
            // Five minutes between checks; Start runs the first check at once.
            dispatcherTimer.Interval = new TimeSpan(0,5,0);
            btTrigger.Content = "Start";
        }

        private void btTrigger_Click(object sender, RoutedEventArgs e)
        {
            // The button caption is the only record of whether polling is running, so the captions
            // set here must match this comparison.
            if(btTrigger.Content.Equals("Start"))
            {
                btTrigger.Content = "Stop";
                dispatcherTimer.Start();
                // Called directly so the first check happens now rather than one interval later.
                dispatcherTimer_Tick(sender, e);
            }
            else
            {
                btTrigger.Content = "Start";
                dispatcherTimer.Stop();
            }            
        }

        private void dispatcherTimer_Tick(object sender, object e)
        {
            // Returns an empty array when nothing matches, which leaves the found flag false.
            Process[] processes = Process.GetProcessesByName(txtProcess.Text);
            
            txtLogging.Text = "";
            bool flgFindProcess = false;
            foreach (Process process in processes)
            {
                try
                {
                    if (process.HasExited == false)
                    {
                        flgFindProcess = true;

                        // Refresh drops cached process data so the priority read below is current.
                        process.Refresh();
                        // Appended, so the log holds the entry of every matching process.
                        txtLogging.Text += DateTime.Now + "\n" + "Current Priority: " + process.PriorityClass.ToString() + "\n";
                        bool flgChange = false;
                        // Index 0, 1 and 2 select RealTime, High and Normal. Any other index, such
                        // as -1 with nothing selected, changes nothing and logs "Do not change
                        // Priority". A process already at the target class is left alone, so later
                        // ticks only log.
                        switch (cbPriority.SelectedIndex)
                        {
                            case 0:
                                if (process.PriorityClass != ProcessPriorityClass.RealTime)
                                {
                                    process.PriorityClass = ProcessPriorityClass.RealTime;
                                    process.PriorityBoostEnabled = true;
                                    flgChange = true;
                                }
                                break;
                            case 1:
                                if (process.PriorityClass != ProcessPriorityClass.High)
                                {
                                    process.PriorityClass = ProcessPriorityClass.High;
                                    process.PriorityBoostEnabled = true;
                                    flgChange = true;
                                }
                                break;
                            case 2:
                                if (process.PriorityClass != ProcessPriorityClass.Normal)
                                {
                                    process.PriorityClass = ProcessPriorityClass.Normal;
                                    process.PriorityBoostEnabled = true;
                                    flgChange = true;
                                }
                                break;
                        }
                        if (flgChange)
                        {
                            txtLogging.Text += "Change Priority to: " + process.PriorityClass.ToString() + "\n";
                        }
                        else
                        {
                            txtLogging.Text += "Do not change Priority\n";
                        }
                    }
                }
                // Access is denied for an elevated or another user's process, and a process that exits
                // mid-check cannot be read; both are logged and the other processes still checked.
                catch (Exception ex) when (ex is Win32Exception || ex is InvalidOperationException)
                {
                    // Counting the failing process as found keeps the final not-found line from
                    // overwriting these error entries.
                    flgFindProcess = true;
                    txtLogging.Text += DateTime.Now + "\n" + "Could not read or set Priority: " + ex.Message + "\n";
                }
                finally
                {
                    // Each returned Process is disposed, including exited ones and those that
                    // threw, to release its handle.
                    process.Dispose();
                }
            }
            if(!flgFindProcess)
            {
                // Assignment rather than append. It is reached when there were no matches or every
                // match had already exited.
                txtLogging.Text = DateTime.Now + "\nDid not find " + txtProcess.Text;
            }            
        }
    }
}
