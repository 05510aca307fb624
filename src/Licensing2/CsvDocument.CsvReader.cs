using System;
using System.IO;
using System.Text;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        /// <summary>
        /// What the last cell was: Start for a blank or comment line, Value for a name=value
        /// line (CurrentField holds the name, RawRecord the value), EndOfRow for a section
        /// header (CurrentField holds the section name).
        /// </summary>
        internal enum ReaderState
        {
            Start,
            Value,
            EndOfRow
        }

        internal enum ParseStatus
        {
            Ready,
            Reading,
            EndOfStream,
            Closed
        }

        internal sealed class CsvParseException : Exception
        {
            public CsvParseException(CsvReader reader, string message)
                : base(message)
            {
            }
        }

        internal partial class CsvReader
        {
            private TextReader reader;
            private ReaderState state;
            private ParseStatus status;
            private StringBuilder currentField;
            private StringBuilder rawRecord;
            private StringBuilder comment;
            private bool hasComment;
            private int rowNumber;
            private int columnNumber;
            private bool trimFields;
            private bool endOfRow;
            private bool endOfStream;
            /// <summary>Characters that start a comment line.</summary>
            private char[] commentStarts;
            /// <summary>Characters that end a field name and start its value.</summary>
            private char[] delimiters;
            private bool disposed;

            private int PeekChar()
            {
                return reader.Peek();
            }

            /// <summary>
            /// Reads one character (-1 at the end of input) and keeps RowNumber and ColumnNumber
            /// at the position of the next character.
            /// </summary>
            private int ReadChar()
            {
                int c = reader.Read();
                if (c == '\n')
                {
                    rowNumber++;
                    columnNumber = 1;
                }
                else if (c != -1)
                {
                    columnNumber++;
                }
                return c;
            }

            private void SkipChar()
            {
                ReadChar();
            }

            private bool IsCommentStart(int c)
            {
                return c != -1 && Array.IndexOf(commentStarts, (char)c) >= 0;
            }

            private bool IsEndOfLine(int c)
            {
                return c == '\n' || c == -1;
            }

            private bool IsDelimiter(int c)
            {
                return c != -1 && Array.IndexOf(delimiters, (char)c) >= 0;
            }

            /// <summary>
            /// Reads "[name]": the trimmed name goes to CurrentField and the state becomes
            /// EndOfRow. Whatever follows the ']' on that line is parsed as the next cell.
            /// </summary>
            private void ReadSectionHeader()
            {
                ReadChar();
                while (true)
                {
                    int c = PeekChar();
                    if (IsEndOfLine(c))
                    {
                        break;
                    }
                    ReadChar();
                    if (c == ']')
                    {
                        break;
                    }
                    currentField.Append((char)c);
                }
                TrimBuffer(currentField);
                state = ReaderState.EndOfRow;
            }

            /// <summary>
            /// Skips the blanks after the delimiter, up to the end of the line.
            /// </summary>
            private void SkipBlanks()
            {
                int c = PeekChar();
                while (c == ' ' || c == '\t')
                {
                    ReadChar();
                    c = PeekChar();
                }
            }

            /// <summary>
            /// Reads the value to the end of the line into RawRecord, without the line end and
            /// trimmed.
            /// </summary>
            private void ReadValueText()
            {
                while (!IsEndOfLine(PeekChar()))
                {
                    rawRecord.Append((char)ReadChar());
                }
                TrimBuffer(rawRecord);
            }
        }
    }
}
