// The start: does the module utility's part and no more. Builds a CIO for a simulated 6026,
// sets some input signals and opens the dialog. Words: offline, debug, remote.
using System;
using IOModule;
using LANNOTRA;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        bool offline = Array.IndexOf(args, "offline") >= 0;
        CIO io = new CIO();
        io.module = new CModule { ID = "6026", Aliases = "6026 Demo", Firmware = 0x0107, diCh = 2, aiCh = 6, aoCh = 2 };
        io.device = new Module6026();
        io.isOffline = offline;
        io.isRemote = Array.IndexOf(args, "remote") >= 0;
        io.ifDebug = Array.IndexOf(args, "debug") >= 0 ? 1 : 0;
        io.device.aiInput[0] = 2.5f;
        io.device.aiInput[1] = -7.25f;
        io.device.aiInput[2] = 12f;
        io.device.aiType[5] = 0x2A;
        io.device.aiInput[5] = 25.3f;
        io.device.tempOffset[5] = -5;
        io.device.aoValue[0] = 4.5f;
        io.device.aoSlew[1] = 3;
        io.device.SetDI(1);
        new UI_6026().Execute(io, offline);
    }
}
