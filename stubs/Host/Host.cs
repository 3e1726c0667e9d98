// Stand-in of the module utility's host types (plug-in interface, I/O link, events, shared
// variables and the configuration controls). Plain and small: the real utility is not here.
using System;
using System.Drawing;
using System.Windows.Forms;
using IOModule;

namespace LANNOTRA
{
    public interface IPlugin
    {
        void Execute(CIO io, bool ifOffline);
    }

    // the link to one module; the simulated 6026 stands in place of the serial link
    public class CIO
    {
        public CModule module;
        public Module6026 device;
        public bool isRemote = false;
        public bool isOffline = false;
        public int slotLocate = -1;
        public int ifDebug = 0;
        public byte FF = 0;
        public int useProtocol = 0;
    }

    public class EventCenter
    {
        public delegate void ConfigEventHandler(CIO io);
        public static event ConfigEventHandler doConfigEvent;
        public delegate void ExceptionHandler(string message, string title);
        public static event ExceptionHandler ExceptionEvent;

        public static void Raise(string message, string title)
        {
            if (ExceptionEvent != null)
                ExceptionEvent(message, title);
            Console.Error.WriteLine(title + ": " + message);
        }

        internal static void RaiseConfig(CIO io)
        {
            if (doConfigEvent != null)
                doConfigEvent(io);
        }
    }

    public class Var
    {
        public static string[] formatString = new string[] { "Engineering", "% of FSR", "2's Complement HEX" };
        public static int[] gMEnginSize = new int[256];

        static Var()
        {
            gMEnginSize[0x04] = gMEnginSize[0x05] = gMEnginSize[0x09] = 10000;
            gMEnginSize[0x07] = gMEnginSize[0x08] = gMEnginSize[0x0D] = 1000;
            gMEnginSize[0x2A] = 100;
        }
    }

    public class CmdDebug
    {
        public string name;
        public string cmd = string.Empty;
        public string rec = string.Empty;

        public CmdDebug(string name)
        {
            this.name = name;
        }
    }

    // module configuration (TT, FF) read from and written to the module
    public class ConfigCtrl : UserControl
    {
        CIO io;

        public ConfigCtrl(CIO io, bool offline, bool parity, bool delay, bool modbusEngineer, bool moduleTypeCode)
        {
            this.io = io;
            Size = new Size(300, 160);
            BorderStyle = BorderStyle.FixedSingle;
        }

        public void GetConfig(ref byte TT, ref byte FF)
        {
            TT = io.device.TT;
            FF = io.device.FF;
        }

        public void SetConfig(byte TT, byte FF)
        {
            io.device.TT = TT;
            io.device.FF = FF;
            io.FF = FF;
            EventCenter.RaiseConfig(io);
        }
    }

    public class WDTCtrl : UserControl
    {
        public WDTCtrl(CIO io, bool offline)
        {
            Size = new Size(300, 120);
            BorderStyle = BorderStyle.FixedSingle;
        }
    }

    public class iniComment : UserControl
    {
        public iniComment(CIO io)
        {
            Size = new Size(300, 30);
            BorderStyle = BorderStyle.FixedSingle;
        }
    }
}
