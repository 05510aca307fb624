/*
 * Gathers machine details through WMI (System.Management) and converts between byte arrays, text
 * and dates for the licensing document. FindHardwareSerial and CollectHardwareInfo query WMI
 * classes whose names come from the StringTable message table and take values from the first
 * usable instance. Both swallow every exception, so a machine lacking a class or property still
 * yields a result: an empty string or a partly filled EncryptionContext. The remaining static
 * helpers format bytes as text, pack a date into four bytes and back, and push byte arrays through
 * a MemoryStream into CsvDocument's stream readers, which must start reading from position zero.
 */
using System;
using System.Management;
using System.IO;
using System.Runtime.CompilerServices;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        /// <summary>
        /// Returns the first non-empty value read from the instances of one WMI class, or an empty
        /// string when no instance supplies one. The outer catch turns any failure in creating the
        /// class or enumerating its instances into that same empty result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static String FindHardwareSerial() 
        {
            try
            {
                // The empty string doubles as the "not found yet" marker, checked inside the loop
                // and again after it.
                String serial = string.Empty;
            
                System.Management.ManagementClass managementClass 
                    = new System.Management.ManagementClass
                    (StringTable.Messages.GetString
                    (8648));
                System.Management.ManagementObjectCollection instances
                    = (System.Management.ManagementObjectCollection)
                    managementClass.GetInstances();
                // Instances are enumerated lazily, so a WMI error can surface here as well, and
                // the outer handler catches it.
                foreach (System.Management.ManagementObject mo in
                    instances)
                {
                    // Per-instance try: any exception while reading this instance, such as a
                    // property name the indexer does not know, skips only this instance and the
                    // loop moves on to the next.
                    try
                    {
                        // Both checked properties must be non-null before a value is read; an
                        // instance failing either check is passed over.
                        if (serial == string.Empty) 
                            if (mo[StringTable.Messages.GetString
                                (8710)] != null 
                                && 
                                mo.Properties[StringTable.Messages.GetString
                                (8682)] != null)
                            {
                                serial 
                                    = mo[
                                    StringTable.Messages.GetString
                                    (8738)].ToString();
                                // A non-empty value ends the search, while an empty one is reset
                                // so the next instance is tried. For example, instances yielding
                                // "" and then "ABC" return "ABC".
                                if (serial.Length != 0)
                                    break;
                                serial 
                                    = string.Empty;
                            }
                    } catch  { }
                } 
                if (serial == string.Empty) 
                    serial = "";
                return serial;
            } 
            catch  
            { 
                return "";
            }
        }
        
        /// <summary>
        /// Builds an EncryptionContext from three independent WMI queries, each adding at most one
        /// FieldEntry taken from the first instance of its class. Each query sits in its own try
        /// block, so a failure loses only that query's entry. The result therefore holds zero to
        /// three entries and is never null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EncryptionContext CollectHardwareInfo() 
        {
            EncryptionContext features 
                = new EncryptionContext();
            
            try
            {
                System.Management.ManagementClass managementClass = null;
                System.Management.ManagementObjectCollection moc 
                    = null;
                managementClass 
                    = new
                    System.Management.ManagementClass
                    (StringTable.Messages.GetString
                    (8766));
                moc = managementClass.GetInstances();
                       
                // Only the first instance is used, because the break after AddEntry ends the loop;
                // a class with no instances adds no entry.
                foreach (System.Management.ManagementObject mo in moc)
                {
                    FieldEntry entry = 
                        new 
                        FieldEntry(
                        StringTable.Messages.GetString
                        (8790));

                    // A field is added whether or not the property is present, with an empty value
                    // when it is null, so every entry from this class carries three fields in the
                    // same order. An exception from the indexer instead leaves the loop and
                    // discards the whole entry.
                    if (mo[StringTable.Messages.GetString
                        (8802)]
                        != null)
                        entry.AddField(
                            StringTable.Messages.GetString
                            (8830)
                            ,
                            mo[StringTable.Messages.GetString
                            (8858)].ToString()
                            , "");
                    else
                        entry.AddField(
                            StringTable.Messages.GetString
                            (8886)
                            , "", "");
                      
                    if (mo[StringTable.Messages.GetString
                        (8914)]
                        != null)
                        entry.AddField(
                            StringTable.Messages.GetString
                            (8932)
                            ,
                            mo[StringTable.Messages.GetString
                            (8950)].ToString()
                            , "");
                    else
                        entry.AddField(
                            StringTable.Messages.GetString
                            (8968), 
                            ""
                            , "" ); 

                    if (mo[StringTable.Messages.GetString
                        (8986)]
                        != null)
                        entry.AddField(
                            StringTable.Messages.GetString
                            (9024)
                            , 
                            mo[
                                StringTable.Messages.GetString
                                (9062)] 
                                .ToString() 
                                , "");
                    else
                        entry.AddField(
                            StringTable.Messages.GetString
                            (9100)
                            , "", "");

                    // Reached only when all fields were read without an exception, so a partly
                    // built entry is never attached to features.
                    AddEntry(GetEntries(features), entry);
                    break;
                }
            }
            catch 
            {
            }
    
            // Second query: one field from the first instance, with the same empty-value fallback
            // when the property is null.
            try
            {
                System.Management.ManagementClass managementClass
                    = null;
                System.Management.ManagementObjectCollection moc 
                    = null;
                managementClass 
                    = new 
                    System.Management.ManagementClass
                    (StringTable.Messages.GetString
                    (9138));
                moc = managementClass.GetInstances();
                
                foreach (System.Management.ManagementObject mo in moc)
                {
                    FieldEntry entry 
                        = new
                        FieldEntry(
                        StringTable.Messages.GetString
                        (9172));
                    if (mo[StringTable.Messages.GetString
                        (9186)] 
                        != null)
                        
                        entry.AddField(
                            StringTable.Messages.GetString
                            (9214)
                            ,
                            mo[StringTable.Messages.GetString
                            (9242)].ToString()
                            , "");
                    else
                        entry.AddField(
                            StringTable.Messages.GetString
                            (9270)
                            , "", "");

                    AddEntry(GetEntries(features), entry);
                    break;
                } 
            }
            catch 
            { 
            }

            // Third query: three fields. The first reads its value through
            // mo.Properties[...].Value rather than the indexer, so any exception there also drops
            // this entry.
            try
            {
                System.Management.ManagementClass managementClass = null;
                System.Management.ManagementObjectCollection moc 
                    = null;
                managementClass 
                    = new 
                    System.Management.ManagementClass
                    (StringTable.Messages.GetString
                    (9298));
                moc = managementClass.GetInstances();
                foreach (System.Management.ManagementObject mo in moc)
                {
                    
                    FieldEntry entry 
                        = new 
                        FieldEntry(
                        StringTable.Messages.GetString
                        (9332));

                    if (mo[StringTable.Messages.GetString
                        (9354)]
                        != null)
                        entry.AddField(
                            StringTable.Messages.GetString
                            (9382)
                            , 
                            mo.Properties
                            [
                            StringTable.Messages.GetString
                            (9410)].Value.ToString()
                            , 
                            ""
                            );
                    else
                        entry.AddField(
                            StringTable.Messages.GetString
                            (9438)
                            , "", "");

                    if (mo[StringTable.Messages.GetString
                        (9466)] 
                        != null)
                        entry.AddField(
                            StringTable.Messages.GetString
                            (9478)
                            ,
                            mo[StringTable.Messages.GetString
                            (9490)].ToString()
                            , "" );
                    else
                        entry.AddField(
                            StringTable.Messages.GetString
                            (9502)
                            , "", "" );

                    if (mo[StringTable.Messages.GetString
                        (9514)] 
                        != null)
                        
                        entry.AddField(
                            StringTable.Messages.GetString
                            (9540)
                            ,
                            mo[StringTable.Messages.GetString
                            (9566)].ToString()
                            , "" );
                    else
                        entry.AddField(
                            StringTable.Messages.GetString
                            (9592)
                            , "", "" );

                    AddEntry(GetEntries(features), entry);
                    break;
                } 
            }
            catch
            {
            }

            // Returned whether or not any query succeeded; a missing entry is the only sign that
            // its query failed.
            return features;
        }

        
        /// <summary>
        /// Renders CollectInventoryBytes as one string by formatting each byte with a format string
        /// from the message table and joining the pieces in order. An empty array gives an empty
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String ToHexString()
        {
            byte[] bytes;
            String text = "";
            int index;

            bytes = CollectInventoryBytes();

            for (index = 0; index < bytes.Length; index++)
                text 
                    += bytes[index].ToString(
                    StringTable.Messages.GetString
                    (9618));
            return text;
        }

        /// <summary>
        /// Packs a date into four bytes in year-first order: bytes[0] and bytes[1] come from the
        /// year's text, bytes[2] is the month (1-12) and bytes[3] the day (1-31). The four bytes
        /// are then handed to BytesToText, and the time of day is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String EncodeDate(System.DateTime date)
        {
            byte[] bytes = new byte[4];
            bytes[3] 
                = 
                CsvDocument.IntToByte
                (date.Day);
            bytes[2] 
                = 
                CsvDocument.IntToByte
                (date.Month);
            // The year is formatted with a message-table format string and cut into two-character
            // pieces at offsets 2 and 0, each parsed into a byte. bytes[1] takes the later piece
            // and bytes[0] the earlier one.
            bytes[1] 
                = 
                CsvDocument.ParseByte
                (SubstringAt
                (date.Year.ToString(
                StringTable.Messages.GetString
                (9634)), 2, 2));
            bytes[0] 
                = 
                CsvDocument.ParseByte
                (SubstringAt
                (date.Year.ToString(
                StringTable.Messages.GetString
                (9626)), 0, 2));

            return (string)BytesToText(bytes);
        }

        /// <summary>
        /// Reverses the text form of a date: the text is read as decimal numbers three characters
        /// at a time, the bytes pass through ReadStream, and the first four resulting bytes give
        /// the year halves, month and day in the order EncodeDate writes them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime DecodeDate(String text)
        {
            System.IO.MemoryStream stream;
            byte[] bytes;
            CsvDocument document;
            DateTime result;
            int index;

            // Characters past the last full group of three are ignored. A 13-character string, for
            // example, builds 4 bytes and skips its final character.
            bytes 
                = new 
                byte[( text.Length / 3 )];

            for (
                index = 0;
                index < (text.Length / 3);
                index++)
                bytes[index] 
                = 
                System.Convert.ToByte(
                (string)SubstringAt(text, index * 3, 3));

            stream 
                = 
                new System.IO.MemoryStream();
            stream.Write(
                bytes, 
                0, 
                bytes.Length);
            // Rewound so that ReadStream starts at the first byte written rather than at the end,
            // where Write left the position.
            stream.Seek(0, System.IO.SeekOrigin.Begin);

            document 
                = new CsvDocument();
            bytes 
                = document.ReadStream(stream, true);

            // The year is rebuilt by formatting bytes[0] and bytes[1] and joining the two strings
            // before parsing; if they format as "20" and "24", the year is 2024. Month and day are
            // taken directly from bytes[2] and bytes[3]. Fewer than four bytes raise
            // IndexOutOfRangeException, and an impossible date raises ArgumentOutOfRangeException
            // from the DateTime constructor.
            result 
                = new DateTime(
                    System.Convert.ToInt32(
                        bytes[0].ToString(StringTable.Messages.GetString(9642)) +
                        bytes[1].ToString(StringTable.Messages.GetString(9650))), 
                    (int)bytes[2], 
                    (int)bytes[3]);
            return result;
        }
        
        /// <summary>
        /// Same byte-by-byte formatting as ToHexString, but over a caller-supplied array and with
        /// its own message-table format string; a null array throws at toByte.Length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String BytesToString(byte[] toByte)
        {
            String text = "";
            int index;

            for (index = 0; index < toByte.Length; index++)
                text += toByte[index].ToString(
                StringTable.Messages.GetString(9658));

            return text;
        }
        
        /// <summary>
        /// Copies the array into a new MemoryStream and passes it, with a fresh CsvDocument,
        /// through ReadStreamPart; ProcessBytes then turns that result into the returned string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String CompressToText(byte[] toByte)
        {
            System.IO.MemoryStream stream 
                = new System.IO.MemoryStream();
            stream.Write(toByte, 0, toByte.Length);
            // Without rewinding, the position would sit at the end of the copied bytes when
            // ReadStreamPart begins reading.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
           
            CsvDocument document 
                = new CsvDocument();
            return (string)ProcessBytes(
                ReadStreamPart(document, stream, true));
        }
    }
}
