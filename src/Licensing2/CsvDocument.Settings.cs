using System;
using System.Collections.Generic;
using System.IO;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        /// <summary>
        /// A settings document: named sections of name=value fields. WriteTo writes it in the
        /// text form that CsvReader parses ("[section]", "name=value", "; comment" lines), and
        /// the Stream constructor reads that text back.
        /// </summary>
        internal sealed class EncryptionContext
        {
            private readonly LicenseSource sections = new LicenseSource();

            public EncryptionContext()
            {
            }

            /// <summary>
            /// Reads the text form from the stream's current position to its end. A comment line
            /// becomes the comment of the field after it; fields before any section header go to
            /// a section with an empty name. The stream is left open. A field line with no
            /// delimiter raises CsvParseException.
            /// </summary>
            public EncryptionContext(Stream stream)
            {
                CsvReader reader = new CsvReader(new StreamReader(stream));
                FieldEntry section = null;
                string comment = "";
                while (reader.ReadCell())
                {
                    if (reader.State == ReaderState.EndOfRow)
                    {
                        section = new FieldEntry(reader.CurrentField);
                        sections.Add(section);
                        comment = "";
                    }
                    else if (reader.State == ReaderState.Value)
                    {
                        if (section == null)
                        {
                            section = new FieldEntry("");
                            sections.Add(section);
                        }
                        section.AddField(reader.CurrentField, reader.RawRecord, comment);
                        comment = "";
                    }
                    else if (reader.Comment != null)
                    {
                        comment = reader.Comment;
                    }
                }
            }

            public LicenseSource GetEntries()
            {
                return sections;
            }

            public LicenseSource GetSections()
            {
                return sections;
            }

            public LicenseSource GetData()
            {
                return sections;
            }

            public LicenseSource GetDocument()
            {
                return sections;
            }

            /// <summary>
            /// Writes every section in order and flushes the writer, so the bytes are in the
            /// underlying stream when this returns. The writer is not closed.
            /// </summary>
            public void WriteTo(StreamWriter writer)
            {
                foreach (FieldEntry section in sections)
                {
                    section.WriteTo(writer);
                }
                writer.Flush();
            }

            public byte[] ToBytes()
            {
                MemoryStream stream = new MemoryStream();
                WriteTo(new StreamWriter(stream));
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The sections of one settings document, in order.
        /// </summary>
        internal sealed class LicenseSource : List<FieldEntry>
        {
            /// <summary>
            /// Returns the first section with this name, or null.
            /// </summary>
            public FieldEntry Find(string name)
            {
                foreach (FieldEntry section in this)
                {
                    if (section.Name == name)
                    {
                        return section;
                    }
                }
                return null;
            }

            public FieldEntry ReadEntry(string name)
            {
                return Find(name);
            }
        }

        /// <summary>
        /// One named section: fields of name, value and comment, in the order first added.
        /// </summary>
        internal sealed class FieldEntry
        {
            private sealed class Field
            {
                public string Name;
                public string Value;
                public string Comment;
            }

            private readonly List<Field> fields = new List<Field>();

            public readonly string Name;

            public FieldEntry(string name)
            {
                Name = name;
            }

            /// <summary>
            /// Sets the named field. An existing field keeps its place and takes the new value
            /// and comment; a new name is added at the end.
            /// </summary>
            public void SetValue(string name, string value, string comment)
            {
                Field field = FindField(name);
                if (field == null)
                {
                    field = new Field();
                    field.Name = name;
                    fields.Add(field);
                }
                field.Value = value;
                field.Comment = comment;
            }

            public void AddField(string name, string value, string comment)
            {
                SetValue(name, value, comment);
            }

            /// <summary>
            /// The field's value, or null when the section has no field of that name.
            /// </summary>
            public object GetValue(string name)
            {
                return GetText(name);
            }

            public string GetText(string name)
            {
                Field field = FindField(name);
                return field == null ? null : field.Value;
            }

            internal void WriteTo(StreamWriter writer)
            {
                writer.WriteLine("[" + Name + "]");
                foreach (Field field in fields)
                {
                    if (!string.IsNullOrEmpty(field.Comment))
                    {
                        writer.WriteLine("; " + field.Comment);
                    }
                    writer.WriteLine(field.Name + "=" + field.Value);
                }
            }

            private Field FindField(string name)
            {
                foreach (Field field in fields)
                {
                    if (field.Name == name)
                    {
                        return field;
                    }
                }
                return null;
            }
        }
    }
}
