/*
 * Sets the Home Screen background on a Windows CE device by writing an image path to a registry
 * value under the current user, then makes the desktop window refresh. All the work happens in the
 * constructor. If the registry write fails, it shows an error and stops. If it succeeds, it starts
 * a thread that posts the refresh message and shows a notice.
 */
using System;
using System.Runtime.InteropServices;
using System.Resources;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using OpenNETCF.Drawing.Imaging;

namespace Snap2Face
{
    public class HomeScreenBgd
    {
        /// <summary>
        /// P/Invoke declarations bound to Coredll.dll, the Windows CE system library.
        /// </summary>
        [DllImport("Coredll.dll", EntryPoint = "GetDesktopWindow")]
        public static extern IntPtr
        GetDesktopWindow();

        [DllImport("Coredll.dll", EntryPoint = "WriteMsgQueue")]
        public static extern bool
        WriteMsgQueue(IntPtr hMsgQ, [MarshalAs(UnmanagedType.LPWStr)] String lpBuffer, Int32 cbDataSize, Int32 dwTimeout, Int32 dwFlags);

        [DllImport("Coredll.dll", EntryPoint = "PostMessage")]
        public static extern bool
        PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
        
        public HomeScreenBgd(string imgPath)
        {
            RegistryKey regKey;

            // OpenSubKey returns null when the key is missing, so SetValue then throws and is
            // caught below, as is any error from opening the key writable.
            try
            {
                regKey = Registry.CurrentUser.OpenSubKey(b.ab("QwBvAG4AdAByAG8AbABQAGEAbgBlAGwAXABIAG8AbQBlAA=="), true);
                regKey.SetValue(b.ab(""), imgPath);
                regKey.Close();
                
            }
            catch (Exception)
            {
                MessageBox.Show(b.ab("QQBuACAAZQByAHIAbwByACAAbwBjAGMAdQByAGUAZAAgAHcAaABpAGwAZQAgAHMAZQB0AHQAaQBuAGcAIABjAHUAcgByAGUAbgB0ACAAcABoAG8AdABvACAAYQBzACAASABvAG0AZQAgAFMAYwByAGUAZQBuACAAYgBhAGMAawBnAHIAbwB1AG4AZAAuAA=="), b.ab("UwBuAGEAcAAyAEYAYQBjAGUAIABbAEUAcgByAG8AcgBdAA=="), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }

            // The refresh is posted from a separate thread while the constructor goes on to show
            // the notice; PostMessage returns without waiting for the message to be handled.
            Thread screenrefreshthread = new Thread(new ThreadStart(RefreshScreen));
            screenrefreshthread.Start();

            MessageBox.Show(b.ab("SABvAG0AZQAgAFMAYwByAGUAZQBuACAAYgBhAGMAawBnAHIAbwB1AG4AZAAgAGkAbQBhAGcAZQAgAGkAcwAgAGIAZQBpAG4AZwAgAGMAaABhAG4AZwBlAGQALgAgAFQAaABpAHMAIABjAGEAbgAgAHQAYQBrAGUAIAB1AHAAIAB0AG8AIAAyADAAIABzAGUAYwBvAG4AZABzACAAdABvACAAYwBvAG0AcABsAGUAdABlAC4A"), b.ab("UwBuAGEAcAAyAEYAYQBjAGUAIABbAFMAdQBjAGMAZQBzAHMAXQA="), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        private void RefreshScreen()
        { 
            IntPtr hWnd = GetDesktopWindow();
            // The return value is ignored, so a failed post goes unreported.
            PostMessage(hWnd, 26, 0, 1);
        }
    }
}
