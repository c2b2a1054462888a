/*
 * Scrambles game numbers with XOR against a caller key. Ints and ulongs are XORed directly. Floats
 * go through a union that reads their bits as an int, XORs them and swaps the two middle bytes.
 * Decoding uses the same key and reverses each step in the opposite order.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class LanridorEncrypt 
{
    public static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt EncryptNum(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt val, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt key)
    {
        // XOR is its own inverse, so DecodeNum with the same key restores the value: 5 ^ 3 = 6,
        // then 3 ^ 6 = 5.
        return (val ^ key);
    }
    public static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt DecodeNum(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt val, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt key)
    {
        return (key ^ val);
    }
   
    public static CodeStage.AntiCheat.ObscuredTypes.ObscuredULong EncryptNum(CodeStage.AntiCheat.ObscuredTypes.ObscuredULong val, CodeStage.AntiCheat.ObscuredTypes.ObscuredULong key)
    {
        return (val ^ key);
    }
    public static CodeStage.AntiCheat.ObscuredTypes.ObscuredULong DecodeNum(CodeStage.AntiCheat.ObscuredTypes.ObscuredULong val, CodeStage.AntiCheat.ObscuredTypes.ObscuredULong key)
    {
        return (key ^ val);
    }

    /// <summary>
    /// 加密Float为Int
    /// </summary>
    /// <param name="val"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt EncryptFloatNum(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat val, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt key)
    {
        return FloatIntBytesUnion.XorFloatToInt(val, key);
    }

    /// <summary>
    /// 解密Int为Float
    /// </summary>
    /// <param name="val"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat DecodeFloatNum(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt val, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt key)
    {
        return FloatIntBytesUnion.XorIntToFloat(val, key);
    }




    /// <summary>
    /// All three fields start at offset 0, so writing f and reading i yields the float's raw bit
    /// pattern, and b4 exposes those same four bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct FloatIntBytesUnion
    {

        [FieldOffset(0)]
        internal float f;
        [FieldOffset(0)]
        internal int i;
        [FieldOffset(0)]
        internal ACTkByte4 b4;

        public static int Migrate(int value, byte fromVersion, byte toVersion)
        {
            var cast = FromInt(value);
            // Only a move from a version below 2 to version 2 swaps the middle bytes; every other
            // pair returns the value unchanged.
            if (fromVersion < 2 && toVersion == 2)
                cast.b4.Shuffle();
            return cast.i;
        }

        internal static int XorFloatToInt(float value, int key)
        {
            return FromFloat(value).Shuffle(key).i;
        }

        internal static float XorIntToFloat(int value, int key)
        {
            return FromInt(value).UnShuffle(key).f;
        }

        private static FloatIntBytesUnion FromFloat(float value)
        {
            return new FloatIntBytesUnion { f = value };
        }

        private static FloatIntBytesUnion FromInt(int value)
        {
            return new FloatIntBytesUnion { i = value };
        }

        private FloatIntBytesUnion Shuffle(int key)
        {
            // XOR comes before the swap here and after it in UnShuffle. The order matters because
            // the swap moves XORed bytes, so reversing must undo the swap first.
            i = i ^ key;
            b4.Shuffle();

            return this;
        }

        private FloatIntBytesUnion UnShuffle(int key)
        {
            b4.UnShuffle();
            i = i ^ key;

            return this;
        }
    }

    [Serializable]
    internal struct ACTkByte4
    {
        public byte b1;
        public byte b2;
        public byte b3;
        public byte b4;

        public void Shuffle()
        {
            // Exchanging b2 and b3 is its own inverse, so UnShuffle performs the same exchange.
            var temp = b2;
            b2 = b3;
            b3 = temp;
        }

        public void UnShuffle()
        {
            var temp = b3;
            b3 = b2;
            b2 = temp;
        }
    }
}
