using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Zalvefen.Logging
{
    /// <summary>
    /// Provides access to native methods used for GUI resource counting
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The flag values passed to GetGuiResources select the GDI or User object count.
        /// </summary>
        private const int GR_GDIOBJECTS = 0;
        private const int GR_USEROBJECTS = 1;

        /// <summary>
        /// Retrieves the count of handles to GDI and User objects for the given process.
        /// </summary>
        /// <param name="hProcess"></param>
        /// <param name="uiFlags"></param>
        /// <returns></returns>
        /// <remarks> http://msdn.microsoft.com/windowsmobile/?url=/library/en-us/winui/winui/windowsuserinterface/windowing/dialogboxes/dialogboxreference/dialogboxfunctions/getguiresources.asp</remarks>
        [DllImport("User32")]
        public static extern int GetGuiResources(IntPtr hProcess, int uiFlags);

        /// <summary>
        /// Retrieves the count of handles to GDI objects for current process.
        /// </summary>
        /// <returns></returns>
        public static int GetGuiResourcesGDICount()
        {
            Process process = Process.GetCurrentProcess();
            // Process.Handle is a pseudo-free handle owned by the Process object. The count is for
            // this process only.
            IntPtr proc = process.Handle;

            // Returns 0 if the call fails, so a zero count can also mean an error.
            return GetGuiResources(
                proc,
                GR_GDIOBJECTS);
        }

        /// <summary>
        /// Retrieves the count of handles to User objects for current process.
        /// </summary>
        /// <returns></returns>
        public static int GetGuiResourcesUserCount()
        {
            Process process = Process.GetCurrentProcess();
            IntPtr proc = process.Handle;
  
            return GetGuiResources(
                proc,
                GR_USEROBJECTS);
        }
    }
}
