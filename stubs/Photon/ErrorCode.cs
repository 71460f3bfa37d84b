// Stand-in for Photon PUN: the operation error codes the game compares with.
public static class ErrorCode
{
    public const short GameFull = 32765;
    public const short GameDoesNotExist = 32758;
    public const short NoRandomMatchFound = 32760;
}
