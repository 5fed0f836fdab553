/*
 * Win32 interop for the main window and console help output. DisableX and EnableX gray out and
 * restore the last item of a form's window menu and redraw its title bar. ProcessCommandHelp
 * attaches to the parent console, blanks the row holding the current-directory text, writes the
 * usage text and then writes the directory prompt again.
 */
using System;
using System.Runtime.InteropServices;

namespace Configurator
{
    public class Win32Calls
    {
        /// <summary>
        /// With MF_BYPOSITION the item is addressed by its zero-based index; the state flags are
        /// ORed with it.
        /// </summary>
        private const int MF_BYPOSITION = 0x400;
        private const int MF_ENABLED = 0x0;
        private const int MF_GRAYED = 0x1;
        private const int MF_DISABLED = 0x2;

        [DllImport("User32")]
        private static extern int EnableMenuItem(IntPtr hMenu, int nPosition, int uEnable);

        [DllImport("User32")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("User32")]
        private static extern int GetMenuItemCount(IntPtr hWnd);

        [DllImport("User32")]
        private static extern bool DrawMenuBar(IntPtr hWnd);

        //Structures for Console
        struct COORD
        {
            public short X;
            public short Y;
        };

        struct SMALL_RECT
        {
            public short Left;
            public short Top;
            public short Right;
            public short Bottom;
        };

        struct CONSOLE_SCREEN_BUFFER_INFO
        {
            public COORD dwSize;
            public COORD dwCursorPosition;
            public short wAttributes;
            public SMALL_RECT srWindow;
            public COORD dwMaximumWindowSize;
        };

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern IntPtr GetStdHandle(int nStdHandle);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool AttachConsole(int dwProcessId);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetConsoleScreenBufferInfo(IntPtr hConsoleOutput, out CONSOLE_SCREEN_BUFFER_INFO lpConsoleScreenBufferInfo);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern int FillConsoleOutputCharacter(IntPtr hConsoleOutput, byte cCharacter, int nLength, COORD dwWriteCoord, out int lpNumberOfCharsWritten);

        [DllImport("kernel32")]
        private static extern IntPtr SetConsoleCursorPosition(IntPtr hWnd, COORD dwCursorPosition);

        public static void DisableX(System.Windows.Forms.Form thing)
        {
            IntPtr hMenu = GetSystemMenu(thing.Handle, false);
            int menuItemCount = GetMenuItemCount(hMenu);
            // The last item of the standard window menu is Close, so disabling and graying it also
            // disables the title bar's close button.
            int result = EnableMenuItem(hMenu, menuItemCount - 1, (MF_BYPOSITION | MF_DISABLED | MF_GRAYED));
            // Redraws the title bar so the changed button state shows at once.
            DrawMenuBar(thing.Handle);
        }

        public static void EnableX(System.Windows.Forms.Form thing)
        {
            // Passing true resets the window menu to its default state, which undoes the disabling
            // done by DisableX.
            IntPtr hMenu = GetSystemMenu(thing.Handle, true);
            int menuItemCount = GetMenuItemCount(hMenu);
            int result = EnableMenuItem(hMenu, menuItemCount - 1, (MF_BYPOSITION | MF_ENABLED));
            DrawMenuBar(thing.Handle);
        }

        public static void ProcessCommandHelp()
        {
            int dwWritten;
            // -11 is STD_OUTPUT_HANDLE.
            IntPtr hOut = GetStdHandle(-11);

            // Attatch Console
            AttachConsole(-1);

            // Get Current Directory
            string curDir = System.IO.Directory.GetCurrentDirectory();

            // GetConsoleScreenBulderInfo -- to know current cursor position
            CONSOLE_SCREEN_BUFFER_INFO inf;
            GetConsoleScreenBufferInfo(hOut, out inf);

            CONSOLE_SCREEN_BUFFER_INFO p = inf;

            // Calculate Up for Y
            int totalCnt = curDir.Length;
            COORD up = new COORD();
            up.Y = p.dwCursorPosition.Y;
            // Steps up one row for each window width the directory text would span; e.g. a
            // 100-character path with srWindow.Right 79 gives 100 > 79, one row up, 21 left, stop.
            // The Right > 0 guard keeps a zero width from looping forever.
            while (p.srWindow.Right > 0 && totalCnt > p.srWindow.Right)
            {
                up.Y -= 1;
                totalCnt -= p.srWindow.Right;
            }
            up.X = 0;
            // Blanks the directory length plus one cell from column 0, the width of the directory
            // text plus one more character such as the '>' written again at the end.
            FillConsoleOutputCharacter(hOut, (byte)' ', curDir.Length + 1, up, out dwWritten);

            // Set Console Cursor Position  
            up.X = 0;
            // One row further up, since the usage text begins with a newline.
            up.Y -= 1;
            SetConsoleCursorPosition(hOut, up);

            //Commmand Usage
            string strUsage = "\nConfigurator will configure products in UI and silent mode\n";
            strUsage += "\nConfigurator [command][/loadfile=FileName][/InstallAction=install]";
            strUsage += "\n";
            strUsage += "\nCommand - /silent=[true | false]";
            strUsage += "\n          /action=[add | remove]";
            strUsage += "\n          /response=ResponseFile";
            strUsage += "\n          /feature=ProdName:FeatName[,ProdName1:FeatName1]...";
            strUsage += "\n          [/upgrade=[true | false]]";
            strUsage += "\n";

            strUsage += "\n";
            strUsage += "\n  /loadFile=filename     Specifies to read command arguments from file";
            strUsage += "\n  /InstallAction=install Specifies to perform the given Install action";
            strUsage += "\n  /silent=true           Specifies to configure silently";
            strUsage += "\n  /silent=false          Specifies to configure with UI";
            strUsage += "\n  /action=add            Specifies to add a given feature";
            strUsage += "\n  /action=remove         Specifies to remove a given feature";
            strUsage += "\n  /response=File         Specifies to Response File";
            strUsage += "\n  /upgrade=true          Specifies to configure for an upgrade";
            strUsage += "\n  /upgrade=false         Specifies to configure for non upgrade";
            strUsage += "\n  /feature               Specifies to configure for a feature";
            strUsage += "\n  ProdName:FeatName      Specifies Product name and Feature name";
            strUsage += "\n";
            strUsage += "\nExample:";
            strUsage += "\nConfigurator /silent=false /action=add /feature=WIS:Feat1,WIS:Feat2";
            strUsage += "\nConfigurator /silent=true /action=add /feature=WIS:Feat1,WIS:Feat2  /response=Response.txt";

            strUsage += "\n";
            strUsage += "\n";

            Console.Write(strUsage);

            // Writes the directory prompt again after the usage text.
            Console.Write(System.IO.Directory.GetCurrentDirectory() + ">");
        }
    }
}
