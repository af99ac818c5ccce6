using System;
using System.IO;
using System.Text;

namespace NORRADOR
{
	/// <summary>
	/// Wraps a stream and encodes written bytes to base64 text, or decodes base64 text read from
	/// it; one instance works in only one direction.
	/// </summary>
	public sealed class Base64Stream : Stream, IDisposable
	{
		private const int LINE_LENGTH = 76;

		private const int BYTE_PACKET_SIZE = 3;
		private const int CHAR_PACKET_SIZE = 4;

		/// <summary>
		/// Marks the packet buffer as empty so the next read or write starts a new 3-byte packet.
		/// </summary>
		private const int REFRESH_BUFFER = -1;

		private enum ReadWrite : byte
		{
			Unknown = 0,
			Read = 1,
			Write = 2
		}

		private Stream wrappedStream = null;
		private int positionInDecodedBuffer;
		/// <summary>
		/// Unknown until the first Read or Write, which fixes the direction for the rest of the
		/// stream's life.
		/// </summary>
		private ReadWrite status = ReadWrite.Unknown;
		private bool bDisposed = false;

		#region Write Variables
    
		private int lineLength = 0;
    
		private int bytesReadWritten = 0;
		private int curCharCount = 0;
    
		private byte[] crlf = new byte[] {(byte)0x0D, (byte)0x0A};
		private byte[] encodedBuffer = new byte[CHAR_PACKET_SIZE];
		private byte[] decodedBuffer = new byte[BYTE_PACKET_SIZE];

		private int numItemsInDecodedBuffer = REFRESH_BUFFER;

		#endregion

		private Base64Stream()
		{
		}
		public Base64Stream(Stream stream)
		{
			this.wrappedStream = stream;
		}
		public Base64Stream (Stream stream, bool read)
		{
			this.wrappedStream = stream;
			if(read)
				this.status = ReadWrite.Read;
			else
				this.status = ReadWrite.Write;
		}
		/// <summary>
		/// A line length of zero selects 76 characters; the two other constructors leave lineLength
		/// at zero, which writes no line breaks.
		/// </summary>
		public Base64Stream(Stream stream, int lineLen)
		{
			this.wrappedStream = stream;
			this.status = ReadWrite.Write;
			if (lineLen == 0)
				this.lineLength = LINE_LENGTH;
			else
				this.lineLength = lineLen;
		}
    
		#region Misc Methods
    
		/// <summary>
		/// Closes the stream and releases any resources
		/// </summary>
		public override void Close()
		{
			if(!this.bDisposed)
				((IDisposable)this).Dispose();
		}
		~Base64Stream()
		{
			// The wrapped stream may already have been finalized itself, so it is neither flushed
			// nor closed here.
			this.bDisposed = true;
		}

		void IDisposable.Dispose()
		{
			if(!this.bDisposed)
			{
				// The last partial packet and its padding are written only here, before the wrapped
				// stream is closed.
				if(this.status == ReadWrite.Write)
					this.FlushEncodedBytes();
				this.Flush();
				this.wrappedStream.Close();
				this.wrappedStream = null;
				this.bDisposed = true;
			}
		}

		#endregion

		#region Properties

		public override bool CanRead
		{
			get
			{
				if(this.status == ReadWrite.Unknown)
					return this.wrappedStream.CanRead;
				return (this.status == ReadWrite.Read);
			}
		}

		public override bool CanWrite
		{
			get
			{
				if(this.status == ReadWrite.Unknown)
					return this.wrappedStream.CanWrite;
				return (this.status == ReadWrite.Write);
			}
		}

		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		#endregion


		#region Length/Position

		/// <summary>
		/// Length of the stream, e.g. the amount of data written.
		/// HOWEVER, the value will only just be correct: when writing it is
		/// reckoned from the base64 text in the wrapped stream, which gets
		/// the last partial packet only on Close.
		/// </summary>
		public override long Length 
		{
			get 
			{
				switch(this.status)
				{
					case ReadWrite.Read:
					case ReadWrite.Write:
						// Until bytes have been counted this is only an estimate from the ratio of
						// 4 chars to 3 bytes, e.g. 400 encoded bytes give 300.
						if(this.bytesReadWritten == 0)
							return (this.wrappedStream.Length * BYTE_PACKET_SIZE) / CHAR_PACKET_SIZE;
						else
							return this.bytesReadWritten;
					default:
						throw new NotSupportedException("Cannot seek in this stream");
				}
			}
		}

		/// <summary>
		/// Actually throws a NotSupportedException.
		/// </summary>
		public override long Position 
		{
			get 
			{
				throw new NotSupportedException("Cannot seek in this stream");
			}
			set 
			{
				throw new NotSupportedException("Cannot seek in this stream");
			}
		}

		#endregion

		#region Stream Operations

		/// <summary>
		/// Flushes the stream. In Read mode, this moves the wrapped stream
		/// back to the last point used.
		/// </summary>
		public override void Flush()
		{
			if(this.bDisposed)
				throw new ObjectDisposedException("stream has been disposed");

			// Nothing is buffered, so there is nothing to pad or rewind.
			if(this.numItemsInDecodedBuffer == REFRESH_BUFFER)
				return;

			switch(this.status)
			{
				case ReadWrite.Write:
					// A partial packet waits for Close: padding written now would misalign the bytes
					// written after it.
					break;
				case ReadWrite.Read:
					// Moves the wrapped stream back by the bytes of the current packet not yet
					// returned, measured against the full 3-byte buffer.
					if(this.wrappedStream.CanSeek)
						this.wrappedStream.Position = 
							this.wrappedStream.Position - 
							(this.decodedBuffer.Length - this.positionInDecodedBuffer);
					break;
			}
		}


		/// <summary>
		/// Writes a specified amount of bytes to the stream, advancing the current 
		/// position by that amount.
		/// </summary>
		/// <param name="buffer">Bytes to write</param>
		/// <param name="offset">Starting offset in buffer</param>
		/// <param name="count">Number of bytes to write</param>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if(this.bDisposed)
				throw new ObjectDisposedException("stream has been disposed");

			if(this.status == ReadWrite.Read)
				throw new InvalidOperationException("stream is read-only");

			if(this.status == ReadWrite.Unknown)
			{
				if(!this.wrappedStream.CanWrite)
					throw new InvalidOperationException("wrapped stream is read-only");
				this.status = ReadWrite.Write;
			}

			// Negative offset or count are not checked here; they fail only when the buffer is
			// indexed.
			if( (offset + count) > buffer.Length )
				throw new ArgumentException("offset and count point to beyond the end of buffer");

			int index = offset;
			while(index < (offset+count) )
				this.WriteAsEncodedByte(buffer[index++]);

		}


		/// <summary>
		/// Reads a limited number of bytes from the stream.
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="offset"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if(this.bDisposed)
				throw new ObjectDisposedException("stream has been disposed");

			if(this.status == ReadWrite.Write)
				throw new InvalidOperationException("stream is write-only");

			if(this.status == ReadWrite.Unknown)
			{
				if(!this.wrappedStream.CanRead)
					throw new InvalidOperationException("wrapped stream is write-only");
				this.status = ReadWrite.Read;
			}

			int bytesRead = 0;

			while( bytesRead < count)
			{
				int valToWrite = this.ReadDecodedByte();
				if (valToWrite == -1)
					break;

				buffer[offset + bytesRead++] = (byte)valToWrite;
				// bytesReadWritten counts only in Read; writes leave it at zero, so Length stays
				// an estimate when writing.
				++this.bytesReadWritten;
			}                

			return bytesRead;                                
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException("Cannot seek in this stream");
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException("Cannot seek in this stream");
		}

		#endregion

		#region Read Stream Operations

		private int ReadDecodedByte()
		{
			if (this.numItemsInDecodedBuffer == REFRESH_BUFFER)
			{
				uint binaryByte = 0;
				int bitOffset = 0;
				do
				{
					// Requests only as many characters as the remaining bits need: 4 at the start,
					// 1 after 18 bits.
					int numToRead = ((BYTE_PACKET_SIZE*8-bitOffset) / 6);
					int count = wrappedStream.Read(this.encodedBuffer, 0, numToRead);

					// End of input ends the packet early; whatever bits were gathered are still
					// turned into whole bytes.
					if (count == 0)
						break;

					for(int i=0; i<count; i++)
					{
						uint val = DecodeBase64Char(this.encodedBuffer[i]);
						// Whitespace and '=' are skipped, so line breaks and padding in the input
						// do not count toward a packet.
						if (val != 0xffff)
						{
							binaryByte <<= 6; 
							binaryByte |= val; 
							bitOffset += 6;
						}
					}
				} while(bitOffset != BYTE_PACKET_SIZE*8);
      
				// Left-aligns the gathered bits in 24 bits, e.g. 18 bits are shifted by 6 and give
				// 2 whole bytes.
				binaryByte <<= (BYTE_PACKET_SIZE*8)-bitOffset; 
				this.numItemsInDecodedBuffer = (bitOffset / 8);

				// Fewer than 8 bits remained, so the input is exhausted and -1 signals end of
				// stream.
				if (this.numItemsInDecodedBuffer == 0) 
				{
					this.numItemsInDecodedBuffer = REFRESH_BUFFER;
					return -1;
				}
      
				for (int i =0; i < this.numItemsInDecodedBuffer; ++i) 
				{
					this.decodedBuffer[i] = (byte) ((binaryByte & 0xFF0000) >> 16); 
					binaryByte <<= 8;
				}
				this.positionInDecodedBuffer = 0;
			} 

			int retVal = this.decodedBuffer[this.positionInDecodedBuffer++];

			if (this.positionInDecodedBuffer >= this.numItemsInDecodedBuffer)
				this.numItemsInDecodedBuffer = REFRESH_BUFFER;
      
			return retVal;
		}
		#endregion

		#region Write Stream Operations

		private void WriteAsEncodedByte(byte value)
		{
			if(this.numItemsInDecodedBuffer == REFRESH_BUFFER)
				this.numItemsInDecodedBuffer = 0;

			this.decodedBuffer[this.numItemsInDecodedBuffer++] = value;
      
			// A full packet of 3 bytes is encoded at once; a partial one waits for Flush.
			if (this.numItemsInDecodedBuffer >= BYTE_PACKET_SIZE) 
			{
				this.WriteEncodedPacket(false);
				this.numItemsInDecodedBuffer = REFRESH_BUFFER;
			}
		}

		private void WriteEncodedPacket(bool pad)
		{
			if (this.numItemsInDecodedBuffer > 0)
			{
				uint binaryByte = 0;
				// Packs up to 3 bytes into the upper 24 of 32 bits, leaving the top 6 bits
				// starting at bit 26.
				for (int i = 0; i < BYTE_PACKET_SIZE; ++i) 
				{
					if (i < this.numItemsInDecodedBuffer)
						binaryByte |= this.decodedBuffer[i];
					binaryByte <<= 8;
				}
            
						
				byte[] encodedArray = new byte[CHAR_PACKET_SIZE];

				int j;
				// n input bytes need n+1 characters, e.g. 1 byte gives 2 characters and 2 '=' when
				// padded.
				for (j = 0; j <= this.numItemsInDecodedBuffer; ++j) 
				{
					byte curEncodingChar = (byte) (binaryByte >> 26);
					encodedArray[j] = Base64EncodingTable[curEncodingChar];
					binaryByte <<= 6;
				}
				if (pad) 
				{
					int numPadChar =  this.numItemsInDecodedBuffer == REFRESH_BUFFER? 0 :
						CHAR_PACKET_SIZE - this.numItemsInDecodedBuffer -1;
					for (int i=0; i < numPadChar; ++i)
						encodedArray[j+i] = (byte)'=';
				}
				// When the packet reaches or passes the line limit, CRLF is inserted at the exact
				// limit and the count restarts with the characters after it.
				if (this.lineLength > 0 &&  ( this.curCharCount + encodedArray.Length ) >=  this.lineLength)
				{
					byte[] tmp = new byte[encodedArray.Length + this.crlf.Length];
					// length added after line, e.g. counted on the next one.
					int next = Math.Max(0, this.lineLength-this.curCharCount); 
					Array.Copy(encodedArray, 0, tmp, 0, next);
					Array.Copy(this.crlf, 0, tmp, next, this.crlf.Length);
					Array.Copy(encodedArray, next, tmp, next + this.crlf.Length, encodedArray.Length - next);
					this.curCharCount = encodedArray.Length - next;
					encodedArray = tmp;
				}
				else
					this.curCharCount += encodedArray.Length;
				this.wrappedStream.Write(encodedArray, 0, encodedArray.Length);
			}
		}

		private void FlushEncodedBytes()
		{
			if ( this.numItemsInDecodedBuffer != REFRESH_BUFFER)
			{
				this.WriteEncodedPacket(true);
				this.numItemsInDecodedBuffer = REFRESH_BUFFER;
			}
		}

		#endregion

		#region String/Array Encoding

		private static uint DecodeBase64Char(byte ch)
		{
			if(ch >= 0x41 && ch <= 0x5a)	//characters 'A'-'Z'
				return (uint) ch - 0x41;

			if(ch >= 0x61 && ch <= 0x7a)	//characters 'a'-'z'
				return (uint) ch - 0x61 + 26;

			if(ch >= 0x30 && ch <= 0x39)	//characters '0'-'9'
				return (uint) ch - 0x30 + 52;

			if(ch == 0x2b)	//character '+'
				return 62;
        
			if(ch == 0x2f)	//character '/'
				return 63;

			// CR, space, tab, LF and '=' return the marker 0xffff; any other character outside the
			// alphabet throws.
			if(ch == 0x0d || ch == 0x20 || ch == 0x09 || ch == 0x0a || ch == 0x3d)
				return 0xffff;

			throw new ArgumentException("invalid character in base64 string");
		}

		private static byte[] Base64EncodingTable = new byte[] 
		{
			65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 
			81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 97, 98, 99, 100, 101, 
			102, 103, 104, 105, 106, 107, 108, 109, 110, 111, 112, 113, 114, 
			115, 116, 117, 118, 119, 120, 121, 122, 48, 49, 50, 51, 52, 53, 
			54, 55, 56, 57, 43, 47
		};
		#endregion
	}
}
