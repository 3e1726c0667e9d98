// Stand-in of the utility's protocol library (DCON/Modbus commands to the module): each call
// answers from the simulated 6026 that the CIO holds. 0: done; 1: the module has no such channel.
using System;
using LANNOTRA;
using IOModule;

namespace Protocol
{
    public class Protocol
    {
        public static short GetChTypeCode(CIO io, ref CmdDebug debug, short ch, ref byte type)
        {
            if (ch >= io.module.aiCh) return 1;
            type = io.device.aiType[ch];
            return 0;
        }

        public static short SetChTypeCode(CIO io, ref CmdDebug debug, short ch, byte type)
        {
            if (ch >= io.module.aiCh) return 1;
            io.device.aiType[ch] = type;
            return 0;
        }

        public static short GetChannelStatus(CIO io, ref CmdDebug debug, ref uint mask)
        {
            mask = io.device.aiEnable;
            return 0;
        }

        public static short SetChannelStatus(CIO io, ref CmdDebug debug, uint mask)
        {
            io.device.aiEnable = mask;
            return 0;
        }

        public static short GetChTempOffset(CIO io, ref CmdDebug debug, short ch, ref sbyte offset)
        {
            if (ch >= io.module.aiCh) return 1;
            offset = io.device.tempOffset[ch];
            return 0;
        }

        public static short SetChTempOffset(CIO io, ref CmdDebug debug, short ch, sbyte offset)
        {
            if (ch >= io.module.aiCh) return 1;
            io.device.tempOffset[ch] = offset;
            return 0;
        }

        public static short GetAOTypeSlew(CIO io, ref CmdDebug debug, short ch, ref byte type, ref byte slew)
        {
            if (ch >= io.module.aoCh) return 1;
            type = io.device.aoType[ch];
            slew = io.device.aoSlew[ch];
            return 0;
        }

        // bit i of value into bits[i]
        public static void toBinary(uint value, int count, byte[] bits)
        {
            for (int i = 0; i < count; i++)
                bits[i] = (byte)((value >> i) & 1);
        }
    }

    public class DIOProtocol
    {
        public static short ReadDI(CIO io, ref CmdDebug debug, ref uint value, byte[] bits)
        {
            value = io.device.di;
            Protocol.toBinary(value, bits.Length, bits);
            return 0;
        }

        // high 1: high latch, 0: low latch
        public static short ReadDILatch(CIO io, ref CmdDebug debug, int high, ref uint value, byte[] bits)
        {
            value = high == 1 ? io.device.hiLatch : io.device.loLatch;
            Protocol.toBinary(value, bits.Length, bits);
            return 0;
        }

        public static short ClearDILatch(CIO io, ref CmdDebug debug)
        {
            io.device.hiLatch = io.device.loLatch = 0;
            return 0;
        }

        public static short ReadDICnt(CIO io, ref CmdDebug debug, int ch, ref uint count)
        {
            if (ch >= io.module.diCh) return 1;
            count = io.device.diCount[ch];
            return 0;
        }

        public static short ClearDICnt(CIO io, ref CmdDebug debug, int ch)
        {
            if (ch >= io.module.diCh) return 1;
            io.device.diCount[ch] = 0;
            return 0;
        }
    }

    public class AIProtocol
    {
        // the input plus offset/10 for type 2A; format 2: hex, 0: engineering (Modbus: in counts
        // of Var.gMEnginSize); 19: under range, 20: over range
        public static short ReadAI(CIO io, ref CmdDebug debug, short ch, short format, byte type, ref float fAI, ref short sAI)
        {
            if (ch >= io.module.aiCh) return 1;
            byte aiType = io.device.aiType[ch];
            float[] range = Module6026.Ranges[aiType];
            float value = io.device.aiInput[ch] + (aiType == 0x2A ? io.device.tempOffset[ch] / 10f : 0);
            sAI = Module6026.Hex(value, aiType);
            fAI = (format != 2 && io.useProtocol >= 1) ? value * Var.gMEnginSize[aiType] : value;
            if (value < range[0]) return 19;
            if (value > range[1]) return 20;
            return 0;
        }
    }

    public class AOProtocol
    {
        public static short ReadAO(CIO io, ref CmdDebug debug, short ch, ref float value, ref short hex)
        {
            if (ch >= io.module.aoCh) return 1;
            value = io.device.aoValue[ch];
            hex = Module6026.Hex(value, io.device.aoType[ch]);
            return 0;
        }
    }
}
