/*
 * Starts the signing form as a single instance. A named mutex is taken without waiting, and a
 * second launch that cannot get it shows a message and exits instead of opening another form.
 */
namespace RtgsFileProcessor
{
    using System;
    using System.Windows.Forms;

    internal class Program
    {
        private static System.Threading.Mutex mutex =
            new System.Threading.Mutex(true, "{8F6F0AC4-B9A1-45fd-A8CF-72F04E6BDE8F}");

        [STAThread]
        static void Main()
        {
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new SigningProcessForm());
                mutex.ReleaseMutex();
            }
            else
            {
                MessageBox.Show("Already Running");
            }
        }

    }
}
