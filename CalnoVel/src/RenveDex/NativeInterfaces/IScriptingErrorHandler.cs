/*
 * Callback contract that receives a scripting error as three untyped arguments.
 */
namespace RenveDex.NativeInterfaces
{
    public interface IScriptingErrorHandler
    {
        void onError(object arg1, object arg2, object arg3);
    }
}
