// Stand-in of the utility's module description (CModule) and of a 6026 module itself
// (Module6026), simulated in memory: readings are computed from its state.
using System;
using System.Collections.Generic;

namespace IOModule
{
    public class CModule
    {
        public string ID = string.Empty;
        public string Aliases = string.Empty;
        public int Firmware = 0;
        public int diCh = 0;
        public int aiCh = 0;
        public int aoCh = 0;
        public bool ru87K = false;
    }

    public class Module6026
    {
        // range of each type code in its unit: AI 04..2A, AO 30..35
        public static Dictionary<byte, float[]> Ranges = new Dictionary<byte, float[]>
        {
            { 0x04, new float[] { -1, 1 } }, { 0x05, new float[] { -2.5f, 2.5f } }, { 0x07, new float[] { 4, 20 } },
            { 0x08, new float[] { -10, 10 } }, { 0x09, new float[] { -5, 5 } }, { 0x0D, new float[] { -20, 20 } },
            { 0x2A, new float[] { -50, 150 } }, { 0x30, new float[] { 0, 20 } }, { 0x31, new float[] { 4, 20 } },
            { 0x32, new float[] { 0, 10 } }, { 0x33, new float[] { -10, 10 } }, { 0x34, new float[] { 0, 5 } },
            { 0x35, new float[] { -5, 5 } }
        };

        public byte TT = 0;
        public byte FF = 0;

        public float[] aiInput = new float[16];
        public byte[] aiType = new byte[16];
        public uint aiEnable = 0xFFFF;
        public sbyte[] tempOffset = new sbyte[16];

        public uint di = 0;
        public uint hiLatch = 0;
        public uint loLatch = 0;
        public uint[] diCount = new uint[16];

        public byte[] aoType = new byte[16];
        public byte[] aoSlew = new byte[16];
        public float[] aoValue = new float[16];

        public Module6026()
        {
            for (int i = 0; i < 16; i++)
            {
                aiType[i] = 0x08;
                aoType[i] = 0x33;
            }
        }

        // new DI inputs: rising edges set the high latch and count, falling edges set the low latch
        public void SetDI(uint value)
        {
            uint rise = value & ~di;
            hiLatch |= rise;
            loLatch |= di & ~value;
            for (int i = 0; i < 16; i++)
                if (((rise >> i) & 1) == 1)
                    diCount[i]++;
            di = value;
        }

        // a value of the type's range as two's complement hex of its full scale
        public static short Hex(float value, byte type)
        {
            float[] r = Ranges[type];
            double hex = Math.Round(value / Math.Max(-r[0], r[1]) * 0x7FFF);
            return (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, hex));
        }
    }
}
