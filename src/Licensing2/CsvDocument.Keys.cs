using System.Runtime.CompilerServices;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        internal sealed partial class KeyGenerator
        {
            /// <summary>The 32 key bytes.</summary>
            private byte[] keyBytes;
            private CsvDocument.CustomRsa rsaProvider;
            private string rsaKeyXml;
            private bool isInitialized;

            /// <summary>
            /// Starts with a fresh random key and a new RSA provider, not marked initialized.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public KeyGenerator()
            {
                rsaKeyXml = "";
                RestoreKey("");
            }

            /// <summary>
            /// Takes a stored key value, as RestoreKey reads it.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Initialize(object value)
            {
                RestoreKey((string)value);
            }

            public int Length
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return keyBytes.Length;
                }
            }

            public byte this[int index]
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return keyBytes[index];
                }
            }
        }

        internal partial class KeyComposer
        {
            private static string CachedValue;
            private static bool mRYWlivg7e;
            private static bool IsLoaded;
            private static bool IsEnabled;
            private static bool IsEnabled2;

            /// <summary>
            /// Per-instance set-up; no part of this class gives it a body.
            /// </summary>
            static partial void InitializeInstance(KeyComposer instance);
        }
    }
}

namespace Licensing2.Entropy
{
    internal static class NoOpPlaceholder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DoNothing()
        {
        }
    }
}
