/*
 * Declares a void delegate type whose handlers receive one string, guid.
 */
namespace DevOperate
{
    public delegate void nConnected(string guid);
}
