/// <summary>
/// Enumerates the head positions START and END, and the builder states WRITE and READ.
/// </summary>
public enum RPC_BUILDER_READWRITE_HEADE_POSITION
{
    START,
    END
}

public enum RPC_BUILDER_STATE
{
    WRITE,
    READ
}
