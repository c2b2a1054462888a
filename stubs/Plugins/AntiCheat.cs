// Stand-in for the Anti-Cheat Toolkit plug-in (CodeStage.AntiCheat): the obscured value types and the
// two detectors that the game starts. Each obscured value keeps its value hidden (XOR with a key of its
// own) and a plain copy, fakeValue, which is what a memory editor would find and change; reading a
// value whose plain copy no longer matches the hidden one reports it to ObscuredCheatingDetector.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class ObscuredKey
    {
        internal static int NewInt() { return System.Random.Shared.Next(); }

        internal static ulong NewULong() { return (ulong)System.Random.Shared.NextInt64(); }

        // The decrypted value wins; a plain copy that differs from it was changed from outside.
        internal static void Check(bool plainCopyChanged)
        {
            if (plainCopyChanged)
                CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.OnCheatingDetected();
        }
    }

    public struct ObscuredInt : IFormattable
    {
        private int key;
        private int hiddenValue;
        private int fakeValue;

        private ObscuredInt(int value)
        {
            key = ObscuredKey.NewInt();
            hiddenValue = value ^ key;
            fakeValue = value;
        }

        private int Decrypt()
        {
            int value = hiddenValue ^ key;
            ObscuredKey.Check(value != fakeValue);
            return value;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.Decrypt(); }

        public override string ToString() { return Decrypt().ToString(); }
        public string ToString(string format, IFormatProvider provider) { return Decrypt().ToString(format, provider); }
    }

    public struct ObscuredFloat : IFormattable
    {
        private int key;
        private int hiddenValue;
        private float fakeValue;

        private ObscuredFloat(float value)
        {
            key = ObscuredKey.NewInt();
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ key;
            fakeValue = value;
        }

        private float Decrypt()
        {
            int bits = hiddenValue ^ key;
            ObscuredKey.Check(bits != BitConverter.SingleToInt32Bits(fakeValue));
            return BitConverter.Int32BitsToSingle(bits);
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.Decrypt(); }

        public string ToString(string format, IFormatProvider provider) { return Decrypt().ToString(format, provider); }
    }

    public struct ObscuredULong
    {
        private ulong key;
        private ulong hiddenValue;
        private ulong fakeValue;

        private ObscuredULong(ulong value)
        {
            key = ObscuredKey.NewULong();
            hiddenValue = value ^ key;
            fakeValue = value;
        }

        private ulong Decrypt()
        {
            ulong value = hiddenValue ^ key;
            ObscuredKey.Check(value != fakeValue);
            return value;
        }

        public static implicit operator ObscuredULong(ulong value) { return new ObscuredULong(value); }
        public static implicit operator ulong(ObscuredULong value) { return value.Decrypt(); }
    }

    public struct ObscuredBool
    {
        private int key;
        private int hiddenValue;
        private bool fakeValue;

        private ObscuredBool(bool value)
        {
            key = ObscuredKey.NewInt();
            hiddenValue = (value ? 1 : 0) ^ key;
            fakeValue = value;
        }

        private bool Decrypt()
        {
            bool value = (hiddenValue ^ key) != 0;
            ObscuredKey.Check(value != fakeValue);
            return value;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.Decrypt(); }
    }

    public sealed class ObscuredString
    {
        private readonly int key;
        private readonly char[] hiddenValue;
        private string fakeValue;

        private ObscuredString(string value)
        {
            key = ObscuredKey.NewInt();
            hiddenValue = new char[value.Length];
            for (int i = 0; i < value.Length; i++)
                hiddenValue[i] = (char)(value[i] ^ key);
            fakeValue = value;
        }

        private string Decrypt()
        {
            char[] chars = new char[hiddenValue.Length];
            for (int i = 0; i < chars.Length; i++)
                chars[i] = (char)(hiddenValue[i] ^ key);
            string value = new string(chars);
            ObscuredKey.Check(value != fakeValue);
            return value;
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.Decrypt(); }
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    // Both detectors live on one kept object, as the plug-in's own do.
    internal static class DetectorsHost
    {
        private static GameObject host;

        internal static T Add<T>() where T : Component
        {
            if (host == null)
            {
                host = new GameObject("Anti-Cheat Toolkit Detectors");
                UnityEngine.Object.DontDestroyOnLoad(host);
            }
            T detector = host.GetComponent<T>();
            return detector != null ? detector : host.AddComponent<T>();
        }
    }

    // Calls its callback once, on the frame after an obscured value was read whose plain copy had been
    // changed; detection stops then, as the plug-in's detector disposes itself.
    public class ObscuredCheatingDetector : MonoBehaviour
    {
        private static ObscuredCheatingDetector running;
        private Action callback;
        private bool detected;

        public static ObscuredCheatingDetector StartDetection(Action callback)
        {
            running = DetectorsHost.Add<ObscuredCheatingDetector>();
            running.callback = callback;
            running.detected = false;
            return running;
        }

        internal static void OnCheatingDetected()
        {
            if (running == null)
                return;
            running.detected = true;
            running = null;
        }

        private void Update()
        {
            if (!detected)
                return;
            detected = false;
            Action cheated = callback;
            callback = null;
            if (cheated != null)
                cheated();
        }
    }

    // Keeps its callback: on this machine the game's clock is the engine's own, so no speed hack can
    // change it and the callback is never called.
    public class SpeedHackDetector : MonoBehaviour
    {
        private Action callback;

        public static SpeedHackDetector StartDetection(Action callback)
        {
            SpeedHackDetector detector = DetectorsHost.Add<SpeedHackDetector>();
            detector.callback = callback;
            return detector;
        }
    }
}
