/*
 * Reads key=value text line by line, with ';' starting a comment, '=' separating key from value
 * and '[' starting a section header. Callers pull input through ReadCell, ReadRow or ReadRecord.
 * Each call reaches ParseCell, which peeks one character, clears the per-cell buffers and hands
 * off to comment, whitespace, newline, section or value handling. Results are left in shared
 * buffers exposed as CurrentField, RawRecord and Comment, while State and Status report where
 * parsing stopped. Close or Dispose ends use and closes the underlying reader.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Licensing2 {
internal sealed partial class CsvDocument
{
    internal partial class CsvReader : System.IDisposable
    {
        /// <summary>
        /// A new string is built from the buffer on each get. The buffer is cleared at the start of
        /// every cell, so read it before the next ReadCell call.
        /// </summary>
        public string CurrentField
        {
            get {
                return currentField.ToString();
            }
        }

        public string RawRecord
        {
            get {
                return rawRecord.ToString();
            }
        }

        public CsvDocument.ReaderState State
        {
            get {
                return state;
            }
        }

        /// <summary>
        /// Returns null until a comment has been parsed in the current cell. FlushCell resets
        /// hasComment, so the next cell returns null again unless it is also a comment.
        /// </summary>
        public string Comment
        {
            get {
                if ( ! hasComment ) {
                    return null;
                }
                return comment.ToString();
            }
        }

        /// <summary>
        /// Both counters start at 1 in each constructor.
        /// </summary>
        public int RowNumber
        {
            get {
                return rowNumber;
            }
        }

        public int ColumnNumber
        {
            get {
                return columnNumber;
            }
        }

        public bool TrimFields
        {
            get {
                return trimFields;
            }
            set {
                trimFields = value;
            }
        }

        /// <summary>
        /// Ready after construction, Reading once ReadCell is called, EndOfStream when ParseCell
        /// meets end of input, and Closed after Close.
        /// </summary>
        public CsvDocument.ParseStatus Status
        {
            get {
                return status;
            }
        }

        public bool EndOfRow
        {
            get {
                return endOfRow;
            }
            set {
                endOfRow = value;
            }
        }

        public bool EndOfStream
        {
            get {
                return endOfStream;
            }
            set {
                endOfStream = value;
            }
        }

        /// <summary>
        /// Opens the file through a StreamReader that this instance owns and closes in Close or
        /// Dispose. EndOfStream starts true even before anything has been read.
        /// </summary>
        public CsvReader ( string path )
        {
            rowNumber = 1;
            columnNumber = 1;
            state = CsvDocument.ReaderState.Start;
            currentField = new System.Text.StringBuilder();
            rawRecord = new System.Text.StringBuilder();
            comment = new System.Text.StringBuilder();
            status = CsvDocument.ParseStatus.Ready;
            endOfStream = true;
            commentStarts = new char[] { ';' };
            delimiters = new char[] { '=' };
            reader = new System.IO.StreamReader(path);
        }

        /// <summary>
        /// The given TextReader is not copied; Close and Dispose close it, so the caller must not
        /// keep using it afterwards.
        /// </summary>
        public CsvReader ( System.IO.TextReader textReader )
        {
            rowNumber = 1;
            columnNumber = 1;
            state = CsvDocument.ReaderState.Start;
            currentField = new System.Text.StringBuilder();
            rawRecord = new System.Text.StringBuilder();
            comment = new System.Text.StringBuilder();
            status = CsvDocument.ParseStatus.Ready;
            endOfStream = true;
            commentStarts = new char[] { ';' };
            delimiters = new char[] { '=' };
            reader = textReader;
        }

        public bool ReadCell ( )
        {
            status = CsvDocument.ParseStatus.Reading;
            return ParseCell();
        }

        /// <summary>
        /// Reads cells until one leaves State at EndOfRow and returns that cell's result. If input
        /// ends first, ReadCell returns false and so does this.
        /// </summary>
        public bool ReadRow ( )
        {
            bool result;
            do {
                result = ReadCell();
                if ( state == CsvDocument.ReaderState.EndOfRow ) {
                    return result;
                }
            } while ( result );
            return result;
        }

        /// <summary>
        /// Returns the result of the first cell that leaves State at Value. Reaching EndOfRow first
        /// yields false even if that cell succeeded. Cells that leave State at Start, such as
        /// comments and newlines, keep the loop going while ReadCell returns true.
        /// </summary>
        public bool ReadRecord ( )
        {
            bool result;
            do {
                result = ReadCell();
                if ( state == CsvDocument.ReaderState.EndOfRow ) {
                    return false;
                }
                if ( state == CsvDocument.ReaderState.Value ) {
                    return result;
                }
            } while ( result );
            return result;
        }

        /// <summary>
        /// Buffers are cleared before the status becomes Closed, so CurrentField, RawRecord and
        /// Comment read empty afterwards.
        /// </summary>
        public void Close ( )
        {
            FlushCell();
            status = CsvDocument.ParseStatus.Closed;
            // Close does not set the disposed flag, so a later Dispose still calls Close on the
            // reader.
            if ( reader != null ) {
                reader.Close();
            }
        }

        public void Dispose ( )
        {
            Dispose(true);
        }

        public char[] GetTrimChars ( )
        {
            return new char[0];
        }

        public void SetTrimChars ( char[] chars )
        {
        }

        /// <summary>
        /// Returns a copy, so edits to the returned array do not change the delimiters in use.
        /// </summary>
        public char[] GetDelimiters ( )
        {
            char[] copy = new char[delimiters.Length];
            Array.Copy(delimiters, 0, copy, 0, delimiters.Length);
            return copy;
        }

        public void SetDelimiters ( char[] value )
        {
            // An empty array is rejected, and ParseValue reads delimiters[0] when it reports a
            // missing delimiter. The array is stored without copying, so the caller's later edits
            // change which characters count as delimiters.
            if ( value.Length < 1 ) {
                throw new System.ArgumentException(StringTable.Messages.GetString(11920));
            }
            delimiters = value;
        }

        protected virtual void Dispose ( bool disposing )
        {
            // The disposed flag makes repeated Dispose calls close the reader only once.
            if ( disposed ) {
                return;
            }
            reader.Close();
            disposed = true;
            if ( disposing ) {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Clears all three buffers and the comment flag and returns State to Start. ParseCell
        /// calls it at the start of every cell, and Close calls it before closing.
        /// </summary>
        private void FlushCell ( )
        {
            currentField.Remove(0, currentField.Length);
            rawRecord.Remove(0, rawRecord.Length);
            comment.Remove(0, comment.Length);
            state = CsvDocument.ReaderState.Start;
            hasComment = false;
        }

        private bool ParseCell ( )
        {
            bool result = true;
            // The next character is peeked before the buffers are cleared and stays unread, so
            // each branch below decides how much to consume.
            int next = PeekChar();
            FlushCell();
            // The comment start is consumed here and ParseComment gathers the rest of the line.
            // The cell reports success with State left at Start.
            if ( IsCommentStart(next) ) {
                state = CsvDocument.ReaderState.Start;
                ReadChar();
                ParseComment();
                return result;
            }
            switch ( next ) {
            // A value of -1 marks end of input: Status becomes EndOfStream, and the false result
            // ends the ReadRow and ReadRecord loops.
            case -1:
                status = CsvDocument.ParseStatus.EndOfStream;
                return false;
            case '\t':
            case '\r':
            case ' ':
                SkipChar();
                // Leading tab, carriage return and space are skipped by recursing, and its result
                // is returned, so end of input found after whitespace returns false.
                return ParseCell();
            // A bare newline is consumed and counts as a successful empty cell with State at
            // Start.
            case '\n':
                ReadChar();
                return result;
            case '[':
                ReadSectionHeader();
                return result;
            default:
                ParseValue();
                return result;
            }
        }

        private void ParseComment ( )
        {
            int c = -1;
            SkipChar();
            // Set before the loop so Comment returns text instead of null once a comment has
            // begun.
            hasComment = true;
            do {
                c = ReadChar();
                // The end-of-line character is appended too. TrimBuffer then strips surrounding
                // whitespace such as that newline.
                comment.Append((char)c);
            } while ( ! IsEndOfLine(c) );
            TrimBuffer(comment);
        }

        private void TrimBuffer ( System.Text.StringBuilder buffer )
        {
            // Trim(null) removes leading and trailing white space. The buffer is refilled with the
            // trimmed text, so the same instance stays in use.
            string text = buffer.ToString();
            buffer.Remove(0, buffer.Length);
            buffer.Append(text.Trim(null));
        }

        private void ParseValue ( )
        {
            int c = -1;
            // State is set before any character is read, so it stays Value even if the exception
            // below is thrown.
            state = CsvDocument.ReaderState.Value;
            while ( true ) {
                c = PeekChar();
                if ( IsDelimiter(c) ) {
                    break;
                }
                // A line that ends before any delimiter is an error. For "name value" followed by
                // a newline, the key characters are appended and the newline then throws
                // CsvParseException naming delimiters[0], '=' by default.
                if ( IsEndOfLine(c) ) {
                    throw new CsvDocument.CsvParseException(this, string.Format(StringTable.Messages.GetString(11992), delimiters[0]));
                }
                currentField.Append((char)ReadChar());
            }
            // Consumes the delimiter that stopped the loop, then skips blanks and reads the value
            // text. The final trim removes whitespace only at the two ends of currentField.
            ReadChar();
            SkipBlanks();
            ReadValueText();
            TrimBuffer(currentField);
        }
    }
}
}
