/*
 * Gathers machine-specific strings for CsvDocument, mostly by enumerating WMI instances through
 * System.Management and taking the first non-empty property value, with class and property names
 * fetched from StringTable.Messages. Nine readers cache their result in a static field guarded by
 * a matching Loaded flag, so the work runs at most once per process; the two remaining WMI readers
 * requery on every call. BuildCompositeKey and ReadEnvironmentValue combine results of the class's
 * dispatch helpers. Most failures are swallowed and show up as an empty or unchanged value; only
 * the three plain dispatch wrappers let exceptions escape.
 */
using System.Management;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string QueryFirstValue()
        {
            // The flag, not the value, decides whether to query: it is set even when the query
            // threw, so a failed or empty lookup is never retried and FirstValue keeps whatever it
            // held before.
            if (!FirstValueLoaded)
            {
                try
                {
                    string text = string.Empty;
                    // Instances are visited in enumeration order and the first non-empty reading
                    // wins: readings "", then "ABC", then "XYZ" leave text as "ABC".
                    foreach (ManagementObject mo in new ManagementClass(StringTable.Messages.GetString(7934)).GetInstances())
                    {
                        if (text != string.Empty) break;
                        try
                        {
                            // A throw while reading this instance's property is caught just below,
                            // so that instance is skipped and the next one is tried.
                            text = mo.Properties[StringTable.Messages.GetString(7968)].Value.ToString();
                            if (text.Length != 0) break;
                            text = string.Empty;
                        }
                        catch { }
                    }
                    // Skipped if creating the class or enumerating its instances throws, leaving
                    // the field unchanged.
                    FirstValue = text;
                }
                catch { }
                FirstValueLoaded = true;
            }
            if (FirstValue == string.Empty) { FirstValue = ""; }
            return FirstValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string QueryMatchingValue()
        {
            // Same once-only rule as QueryFirstValue, but str is assigned to the field after the
            // try, so an enumeration failure resets MatchingValue to empty instead of keeping an
            // older value.
            if (!MatchingValueLoaded)
            {
                string str = string.Empty;
                try
                {
                    if (str == string.Empty)
                    {
                        foreach (ManagementObject mo in new ManagementClass(StringTable.Messages.GetString(7994)).GetInstances())
                        {
                            if (str != string.Empty) break;
                            try
                            {
                                // An empty reading leaves str empty, so the loop goes on to the
                                // next instance.
                                string x = mo.Properties[StringTable.Messages.GetString(8036)].Value.ToString();
                                if (x.Length != 0)
                                {
                                    str = x;
                                }
                                else { str = string.Empty; }
                            }
                            catch { }
                        }
                    }
                }
                catch { }
                MatchingValue = str;
                MatchingValueLoaded = true;
            }
            if (MatchingValue == string.Empty) { MatchingValue = ""; }
            return MatchingValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string QueryNonEmptyValue()
        {
            if (!NonEmptyValueLoaded)
            {
                try
                {
                    string text = string.Empty;
                    foreach (ManagementObject mo in new ManagementClass(StringTable.Messages.GetString(8064)).GetInstances())
                    {
                        if (text != string.Empty) break;
                        try
                        {
                            // Four table keys gate an instance: the first must be present, the
                            // second must hold boolean true and the third must be non-null before
                            // the fourth key's value is read. A non-boolean second entry makes the
                            // cast throw, and the instance is skipped.
                            if (mo[StringTable.Messages.GetString(8134)] != null)
                            {
                                if ((bool)mo[StringTable.Messages.GetString(8156)] && mo[StringTable.Messages.GetString(8178)] != null)
                                {
                                    text = mo[StringTable.Messages.GetString(8202)].ToString();
                                    // ReplaceText gets a string-table pattern and an empty
                                    // replacement; if the result is empty the loop keeps searching
                                    // later instances.
                                    text = (string)ReplaceText(text, StringTable.Messages.GetString(8226), "");
                                }
                            }
                        }
                        catch { }
                    }
                    // Skipped when the enumeration itself throws, so NonEmptyValue keeps its
                    // earlier value while still being marked loaded.
                    NonEmptyValue = text;
                }
                catch { }
                NonEmptyValueLoaded = true;
            }
            if (NonEmptyValue == string.Empty) { NonEmptyValue = ""; }
            return NonEmptyValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string QueryFallbackValue()
        {
            if (!FallbackValueLoaded)
            {
                try
                {
                    // FetchSecondaryValue is preferred and WMI is queried only when it returns an
                    // empty string; a null result throws at the Length check, lands in the outer
                    // catch and leaves FallbackValue unchanged but marked loaded.
                    string text = (string)FetchSecondaryValue();
                    if (text.Length == 0)
                    {
                        text = string.Empty;
                        foreach (ManagementObject mo in new ManagementClass(StringTable.Messages.GetString(8232)).GetInstances())
                        {
                            if (text != string.Empty) break;
                            try
                            {
                                if (mo[StringTable.Messages.GetString(8302)] != null)
                                {
                                    // Same gating as QueryNonEmptyValue with one more check, that
                                    // the fourth key's value has a non-empty string form; the
                                    // fifth key's value then goes through TransformText before the
                                    // pattern removal.
                                    if ((bool)mo[StringTable.Messages.GetString(8324)]
                                        && mo[StringTable.Messages.GetString(8346)] != null
                                        && mo[StringTable.Messages.GetString(8370)].ToString().Length > 0)
                                    {
                                        text = (string)TransformText(mo[StringTable.Messages.GetString(8394)].ToString());
                                        text = (string)ReplaceText(text, StringTable.Messages.GetString(8418), "");
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    FallbackValue = text;
                }
                catch { }
                FallbackValueLoaded = true;
            }
            if (FallbackValue == string.Empty) { FallbackValue = ""; }
            return FallbackValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadEnvironmentValue()
        {
            if (!EnvironmentValueLoaded)
            {
                try
                {
                    // InvokeLookup receives the first dispatch result, a table string and the
                    // second dispatch result, the same two helpers BuildCompositeKey uses; an
                    // exception leaves EnvironmentValue as it was.
                    EnvironmentValue = (string)InvokeLookup(InvokeDispatchOne(), StringTable.Messages.GetString(8424), InvokeDispatchTwo());
                }
                catch { }
                EnvironmentValueLoaded = true;
            }
            if (EnvironmentValue == string.Empty) { EnvironmentValue = ""; }
            return EnvironmentValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string BuildCompositeKey()
        {
            if (!CompositeKeyLoaded)
            {
                try
                {
                    // ConcatStrings receives the parts in this fixed order, three dispatch results
                    // separated by two table strings, so reordering them changes the key.
                    string[] strArray = new string[]
                    {
                        (string)InvokeDispatchOne(),
                        StringTable.Messages.GetString(8430),
                        (string)InvokeDispatchTwo(),
                        StringTable.Messages.GetString(8436),
                        (string)InvokeDispatchThree()
                    };
                    // If any dispatch call throws, the array is never built and CompositeKey keeps
                    // its earlier value, yet it is still marked loaded.
                    CompositeKey = (string)ConcatStrings(strArray);
                }
                catch { }
                CompositeKeyLoaded = true;
            }
            if (CompositeKey == string.Empty) { CompositeKey = ""; }
            return CompositeKey;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadLazyValue()
        {
            // There is no try here: an exception from InvokeDispatchFour propagates and
            // LazyValueLoaded stays false, so the next call tries again.
            if (!LazyValueLoaded)
            {
                LazyValue = (string)InvokeDispatchFour();
                LazyValueLoaded = true;
            }
            return LazyValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string QueryCheckedValue()
        {
            // Nothing is cached, so every call enumerates the instances again.
            try
            {
                string text = string.Empty;
                foreach (ManagementObject mo in new ManagementClass(StringTable.Messages.GetString(8442)).GetInstances())
                {
                    try
                    {
                        // Three keys are involved: the first's entry must exist, the second's
                        // Value must be non-null, and only then is the third key's value read.
                        if (mo.Properties[StringTable.Messages.GetString(8476)] != null)
                        {
                            if (mo.Properties[StringTable.Messages.GetString(8494)].Value != null && text == string.Empty)
                            {
                                // An instance whose lookups throw is skipped by the inner catch;
                                // an empty reading is reset so later instances are still tried.
                                text = mo.Properties[StringTable.Messages.GetString(8512)].Value.ToString();
                                if (text.Length != 0)
                                {
                                    break;
                                }
                                text = string.Empty;
                            }
                        }
                    }
                    catch { }
                }
                if (text == string.Empty) { text = ""; }
                return text;
            }
            catch { }
            // Reached only when creating the class or enumerating its instances throws.
            return "";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadCachedValue()
        {
            if (!CachedValueLoaded)
            {
                // Same retry-on-exception behaviour as ReadLazyValue: the flag is set only after
                // InvokeDispatchFive returns.
                CachedValue = (string)InvokeDispatchFive();
                CachedValueLoaded = true;
            }
            return CachedValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string QueryEmptyCheckedValue()
        {
            try
            {
                string text = string.Empty;
                // Like QueryCheckedValue, this runs the full query on each call with no cached
                // result.
                ManagementClass managementClass = new ManagementClass(StringTable.Messages.GetString(8530));
                ManagementObjectCollection instances = managementClass.GetInstances();
                foreach (ManagementObject mo in instances)
                {
                    try
                    {
                        // Once a non-empty value is found, later instances are not read.
                        if (text == string.Empty)
                        {
                            // The same three-key gate as QueryCheckedValue, with its own
                            // string-table keys.
                            if (mo.Properties[StringTable.Messages.GetString(8564)] != null)
                            {
                                if (mo.Properties[StringTable.Messages.GetString(8592)].Value != null)
                                {
                                    text = mo.Properties[StringTable.Messages.GetString(8620)].Value.ToString();
                                    if (text.Length != 0)
                                    {
                                        break;
                                    }
                                    text = string.Empty;
                                }
                            }
                        }
                    }
                    catch { }
                }
                if (text == string.Empty)
                {
                    text = "";
                }
                return text;
            }
            catch { }
            // Returned only when creating the class or enumerating its instances fails.
            return "";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadDeferredValue()
        {
            if (!DeferredValueLoaded)
            {
                // If InvokeDispatchSix throws, DeferredValueLoaded stays false and the next call
                // repeats the dispatch.
                DeferredValue = (string)InvokeDispatchSix();
                DeferredValueLoaded = true;
            }
            return DeferredValue;
        }
    }
}
