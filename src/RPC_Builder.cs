using System;
using System.Linq;
using System.Text;
using UnityEngine;

public enum RPC_BUILDER_STATE
{ 
    WRITE,
    READ
}

public enum RPC_BUILDER_READWRITE_HEADE_POSITION
{
    START,
    END
}

/// <summary>
/// Growable little-endian byte buffer used both to build and to parse messages; position is the
/// single read/write cursor for both modes.
/// </summary>
public class RPC_Builder
{
    //#####################################################################################################
    #region attributes

    //## BINARY DATA
    private RPC_BUILDER_STATE state;
    /// <summary>
    /// Always equal to buffer.Length; writes compare against it to decide when to grow.
    /// </summary>
    private int max_buffer_space;
    private byte[] buffer;
    private int position;
    /// <summary>
    /// Offset of the most recent size placeholder; only one can be pending, a second placeholder
    /// call replaces it.
    /// </summary>
    private int rpc_lenght_start_position;
    private UInt64 placeholder_byte_size;
    #endregion
    //#####################################################################################################
    #region CTOR & INIT & DTOR
    public RPC_Builder()
    {
        bool success = Init();
        if(!success)
        {
            Debug.LogError("Error on RPC_Builder->Init(), return !");
            return;
        }
    }

    public RPC_Builder(byte[] data, int data_count, RPC_BUILDER_STATE initState = RPC_BUILDER_STATE.READ)
    {
        bool success = Init(data, data_count, initState);
        if (!success)
        {
            Debug.LogError("Error on RPC_Builder->Init( data, data_count ), return !");
            return;
        }
    }
    #endregion
    //#####################################################################################################
    #region private members

    public bool Init()
    {
        state = RPC_BUILDER_STATE.WRITE;
        rpc_lenght_start_position = 0;
        placeholder_byte_size = 0;

        // Starts at 8 bytes and doubles on demand, so a 20-byte message grows 8 to 16 to 32.
        buffer = new byte[8];
        max_buffer_space = 8;
        position = 0;

        return true;
    }

    /// <summary>
    /// Doubles until position plus additional_space fits, e.g. position 6 and 5 more bytes in an
    /// 8-byte buffer gives 16.
    /// </summary>
    private void checkForBufferSize(int additional_space)
    {
        int tmp = position + additional_space;
        while( tmp > max_buffer_space )
        {
            extendBuffer();
        }
    }

    private void extendBuffer()
    {
        byte[] tmp = new byte[Math.Max(max_buffer_space*2, 1)];
        Buffer.BlockCopy(buffer, 0, tmp, 0, max_buffer_space);
        max_buffer_space = tmp.Length;
        this.buffer = tmp;
    }

    #endregion
    //#####################################################################################################
    #region public members
    //##############################################
    #region info

    public bool Equals(RPC_Builder other)
    {
        // Compares the whole backing array, including spare capacity past position, not just the
        // written bytes.
        if( this.buffer.Length != other.buffer.Length )
        {
            return false;
        }
        for (int count = 0; count < this.buffer.Length; count++)
        {
            if (this.buffer[count] != other.buffer[count])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Get all data
    /// </summary>
    public byte[] GetStream()
    {
        // Copies only the bytes up to the cursor, so spare capacity is never returned.
        byte[] buffer = new byte[position];
        Buffer.BlockCopy(this.buffer, 0, buffer, 0, position);
        return buffer;
    }

    /// <summary>
    /// set bool read/write
    /// </summary>
    public void SetMode(RPC_BUILDER_STATE newState, RPC_BUILDER_READWRITE_HEADE_POSITION newPosition)
    {
        this.state = newState;
        switch (newPosition)
        {
            case RPC_BUILDER_READWRITE_HEADE_POSITION.START:
                this.position = 0;
                break;
            case RPC_BUILDER_READWRITE_HEADE_POSITION.END:
                // END puts the cursor at the array length, so a later GetStream includes every
                // byte in the buffer.
                this.position = buffer.Length;
                break;
        }
        
    }

    public int GetCount()
    {
        return position;
    }
    #endregion
    //##############################################
    #region Init

    public bool Init(byte[] data, int data_count, RPC_BUILDER_STATE initState = RPC_BUILDER_STATE.READ)
    {
        this.state = initState;
        switch (this.state)
        {
            case RPC_BUILDER_STATE.READ:
                position = 0;
                break;
            case RPC_BUILDER_STATE.WRITE:
                // In WRITE mode the cursor starts after the copied data so new writes append to
                // it.
                position = data_count;
                break;
        }
        this.buffer = new byte[data_count];
        Buffer.BlockCopy(data, 0, this.buffer, 0, data_count);
        // Capacity equals the copied length, so the first append triggers a doubling.
        this.max_buffer_space = data_count;
        this.rpc_lenght_start_position = 0;
        return true;
    }


    #endregion
    //##############################################
    #region Write
    /// <summary>
    /// Place-holder for z.B Ushort which will be filled later
    /// </summary>
    public void Write_SIZEPLACEHOLDER()
    {
        // Reserves a zeroed slot to be overwritten by FillSizePlaceholder once the message length
        // is known.
        this.checkForBufferSize(2);
        this.placeholder_byte_size = 2;
        this.rpc_lenght_start_position = this.position;

        buffer[position + 0] = 0;
        buffer[position + 1] = 0;
        
        this.position = this.position + 2;
    }

    /// <summary>
    /// Place-holder for uint32
    /// </summary>
    public void Write_SIZEPLACEHOLDER_4Byte()
    {
        this.checkForBufferSize(4);
        this.placeholder_byte_size = 4;
        this.rpc_lenght_start_position = this.position;

        buffer[position + 0] = 0;
        buffer[position + 1] = 0;
        buffer[position + 2] = 0;
        buffer[position + 3] = 0;
        
        this.position = this.position + 4;
    }

    /// <summary>
    /// Place-holder for uint64
    /// </summary>
    public void Write_SIZEPLACEHOLDER_8Byte()
    {
        this.checkForBufferSize(8);
        this.placeholder_byte_size = 8;
        this.rpc_lenght_start_position = this.position;

        buffer[position + 0] = 0;
        buffer[position + 1] = 0;
        buffer[position + 2] = 0;
        buffer[position + 3] = 0;
        buffer[position + 4] = 0;
        buffer[position + 5] = 0;
        buffer[position + 6] = 0;
        buffer[position + 7] = 0;

        this.position = this.position + 8;
    }

    /// <summary>
    /// Fill place-holder with value depands on the type ( uint16 / uint32 / uint64 )
    /// </summary>
    public void FillSizePlaceholder()
    {
        // Writes the current cursor as the size, i.e. bytes from buffer start, not from the
        // placeholder; with nothing pending (size 0) nothing is written.
        switch( this.placeholder_byte_size )
        {
            case 2:
                // The cast truncates positions above 65535 in the 2-byte form.
                UInt16 _value2 = (UInt16) this.position;
                byte[] _placeHolder2 = System.BitConverter.GetBytes(_value2);
                Buffer.BlockCopy(_placeHolder2, 0, buffer, rpc_lenght_start_position, 2);
                break;
            case 4:
                UInt32 _value4 = (UInt32)this.position;
                byte[] _placeHolder4 = System.BitConverter.GetBytes(_value4);
                Buffer.BlockCopy(_placeHolder4, 0, buffer, rpc_lenght_start_position, 4);
                break;
            case 8:
                UInt64 _value8 = (UInt64)this.position;
                byte[] _placeHolder8 = System.BitConverter.GetBytes(_value8);
                Buffer.BlockCopy(_placeHolder8, 0, buffer, rpc_lenght_start_position, 8);
                break;
        }
        
        
    }

    /// <summary>
    /// Write value at pointer position
    /// </summary>
    /// <param name="value"></param>
    public void Write_UINT1(byte value)
    {
        this.checkForBufferSize(1);
        buffer[position] = value;
        position++;
    }
    
    /// <summary>
    /// Write value at pointer position
    /// </summary>
    /// <param name="value"></param>
    public void Write_UINT2(UInt16 value)
    {
        this.checkForBufferSize(2);
        byte[] tmp = System.BitConverter.GetBytes(value);
        Buffer.BlockCopy(tmp, 0, buffer, position, 2);
        position = position + 2;
    }
	
    /// <summary>
    /// Write value at pointer position
    /// </summary>
    /// <param name="value"></param>
    public void Write_UINT4(UInt32 value)
    {
        this.checkForBufferSize(4);
        byte[] tmp = System.BitConverter.GetBytes(value);
        Buffer.BlockCopy(tmp, 0, buffer, position, 4);
        position = position + 4;
    }

	/// <summary>
	/// Writes a string into the stream starting from the current position.
	/// </summary>
	/// <param name="value"></param>
	public void Write_STRING(string value)
    {
        // Reserves one length byte plus one byte per character before checking the limit.
        this.checkForBufferSize(value.Length + 1);
        if( value.Length > 255 )
        {
            Debug.LogError("ERROR: RPC_Builder.Write_STRING value.Length > 255, return!");
            return;
        }
        // Characters above 256 are dropped before the length is taken, so the length prefix
        // matches the encoded bytes.
        value = this.removeEmoji(value);
        buffer[position] = Convert.ToByte(value.Length);
        // ISO-8859-1 maps each remaining character to exactly one byte, which keeps the byte count
        // equal to value.Length.
        byte[] tmp = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(value);
        Buffer.BlockCopy(tmp, 0, buffer, position + 1, value.Length);
        position = position + value.Length + 1;
    }
    /// <summary>
    /// The problem, remove emoji would make the chinese not displayed correctly, this is 
    /// just a dirty method to make working chinese, but with emoji filter until we rework it
    /// </summary>
    /// <param name="src"></param>
    private string removeEmoji(string src)
    {
        string returner = string.Empty;
        int j;
        for (int count = 0; count < src.Length; count++)
        {
            j = (int)src[count];
            if( j > 256 )
            {
                continue;
            }
            returner += (char)j;
        }
        return returner;
    }

    /// <summary>
    /// Reports true for any character above 255.
    /// </summary>
    public bool containsEmoji( string s )
    {
        int j;
        for (int count = 0; count < s.Length; count++)
        {
            j = (int)s[count];
            if (j > 255)
            {
                return true;
            }
        }
        return false;
    } 
    /// <summary>
    /// Write value at pointer position
    /// </summary>
    /// <param name="value"></param>
    public void Write_UFLOAT4(float value)
    {
        this.checkForBufferSize(4);
        byte[] tmp = System.BitConverter.GetBytes(value);
        Buffer.BlockCopy(tmp, 0, buffer, position, 4);
        position = position + 4;
    }

    /// <summary>
    /// Write value at pointer position
    /// </summary>
    /// <param name="value"></param>
    public void Write_DOUBLE8(double value)
    {
        this.checkForBufferSize(8);
        byte[] tmp = System.BitConverter.GetBytes(value);
        Buffer.BlockCopy(tmp, 0, buffer, position, 8);
        position = position + 8;
    }

    /// <summary>
    /// Writes a string into the stream starting from the current position.
    /// Max string size is 65535 ( 2 Byte length )
    /// </summary>
    /// <param name="value"></param>
    public void Write_EXTENDET_STRING(string value)
    {
        // Reserves the 2-byte length prefix plus one byte per character.
        this.checkForBufferSize(value.Length + 2);
        if (value.Length > 65535)
        {
            Debug.LogError("ERROR: RPC_Builder.Write_STRING value.Length > 255, return!");
            return;
        }
        value = removeEmoji(value);
        // The length prefix goes through Write_UINT2, which advances the cursor before the bytes
        // are copied.
        Write_UINT2((UInt16)value.Length);
        byte[] tmp = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(value);
        Buffer.BlockCopy(tmp, 0, buffer, position, value.Length);
        position = position + value.Length;
    }

    /// <summary>
    /// Write value at pointer position
    /// </summary>
    /// <param name="value"></param>
    public void Write_BOOL(bool value)
    {
        // Takes 1 byte, as Read_BOOL reads it.
        this.checkForBufferSize(1);
        Write_UINT1(Convert.ToByte(value));
    }

    /// <summary>
    /// Write value at pointer position
    /// </summary>
    /// <param name="value"></param>
    public void Write_BYTES(byte[] value, UInt16 count)
    {
        // Stores a 2-byte count then the bytes; count must not exceed value.Length.
        this.checkForBufferSize(count + 2);
        Write_UINT2(count);
        Buffer.BlockCopy(value, 0, buffer, position, count);
        position = position + count;
    }
    #endregion
    //##############################################
    #region read
    /// <summary>
    /// Read value at pointer position
    /// </summary>
    public byte Read_UINT1()
    {
        byte returner = 0;
        returner = buffer[position];
        position++;
        return returner;
    }
    public System.UInt16 Read_UINT2()
    {
        System.UInt16 result = 0;
        result = System.BitConverter.ToUInt16( this.buffer, this.position );
        position = position + 2;
        return result;
    }

    public System.UInt32 Read_UINT4()
    {
        System.UInt32 result = 0;
        result = System.BitConverter.ToUInt32( this.buffer, this.position );
        position = position + 4;
        return result;
    }
    public System.UInt64 Read_UINT8()
    {
        System.UInt64 result = 0;
        result = System.BitConverter.ToUInt64(this.buffer, this.position);
        position = position + 8;
        return result;
    }

    /// <summary>
    /// Read value at pointer position, 255 char max string ( 1 Byte length )
    /// </summary>
    public string Read_STRING()
    {
        string value = "";

        // First byte is the length, so strings read here are 0 to 255 characters.
        int size = (int)buffer[position];
        value = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(this.buffer, position + 1, size);
        this.position = position + size + 1;
        return value;
    }
    /// <summary>
    /// Read value at pointer position
    /// </summary>
    public float Read_FLOAT4()
    {
        float returner = 0;
        returner = System.BitConverter.ToSingle(this.buffer, position);
        position = position + 4;
        return returner;
    }

    /// <summary>
    /// Read value at pointer position
    /// </summary>
    public double Read_DOUBLE8()
    {
        double returner = 0;
        returner = System.BitConverter.ToDouble(this.buffer, this.position);
        position = position + 8;
        return returner;
    }

    /// <summary>
    /// Read value at pointer position, max 65535 char string, ( 2 Byte length )
    /// </summary>
    public string Read_EXTENDED_STRING()
    {
        string value = "";
        int size = (int)Read_UINT2();
        value = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(this.buffer, this.position, size);
        this.position = position + size;
        return value;
    }

    /// <summary>
    /// Read value at pointer position
    /// </summary>
    public byte[] Read_BYTES()
    {
        int size = Read_UINT2();
        byte[] value = new byte[size];
        Buffer.BlockCopy(this.buffer, this.position, value, 0, size);
        this.position = position + size;
        return value;
    }

    /// <summary>
    /// Read value at pointer position
    /// </summary>
    public bool Read_BOOL( )
    {
        byte b = this.Read_UINT1();
        // Only a byte of exactly 1 reads as true.
        return (b == 1 ? true : false); 
    }
    #endregion
    //##############################################
    #region merge

    /// <summary>
    /// DEBUG ONLY, Read all binary stream content written so far
    /// </summary>
    public string DEBUG_STREAM()
    {
        int length = 0;
        string returner = string.Empty;
        switch(this.state)
        {
            case RPC_BUILDER_STATE.WRITE:
                length = this.position;
                returner = "DEBUG_STREAM WRITE: ";
                break;
            case RPC_BUILDER_STATE.READ:
                // In READ mode the whole capacity is dumped, since position marks what has been
                // read, not the data end.
                length = this.max_buffer_space;
                returner = "DEBUG_STREAM READ : ";
                break;
        }

        for (int count = 0; count < length; count++)
        {
            returner += "|";
            returner += (int)this.buffer[count];
        }
        returner += "|";
        return returner;
    }

    /// <summary>
    /// Merge the current RPC_Builder to an existing RPC_Builder at its start position, have to be call before InitFrom()!
    /// </summary>
    public void AddTo( RPC_Builder b )
    {
        b.Write_UINT4( (UInt32)this.max_buffer_space );
        b.Write_BYTES( this.buffer, (ushort) this.buffer.Length );
        b.Write_UINT4((UInt32)this.position);
        b.Write_UINT4( (UInt32)this.rpc_lenght_start_position );
        b.Write_UINT4( (UInt32)this.placeholder_byte_size );
    }

    /// <summary>
    /// Recreate (init) a new RPC_Builder from an existing RPC_Bulder, have to be call after AddTo !
    /// </summary>
    public void InitFrom( RPC_Builder b )
    {
        this.max_buffer_space = (int)b.Read_UINT4();
        this.buffer = b.Read_BYTES();
        this.position = (int)b.Read_UINT4();
        this.rpc_lenght_start_position = (int)b.Read_UINT4();
        this.placeholder_byte_size = b.Read_UINT4(); 
    }


    #endregion


    #endregion
    //#####################################################################################################
}
