/// <summary>
/// Buffer sizes, each a power of two: 2^13, 2^16, 2^20 and 2^21.
/// </summary>
internal enum BUFFER_SIZE
{
    DEFAULT = 8192,
    TWO_BYTE = 65536,
    ONE_MB = 1048576,
    TWO_MB = 2097152
}
