// Stand-in for the map platform's error stack as the parts name it under the ManagedInternal import (ErrorStackWrapper.ErrorStack): pushes onto ManagedInternal.ErrorStackWrapper.ErrorStack.
namespace ErrorStackWrapper
{
    public static class ErrorStack
    {
        public static void Push(string message)
        {
            ManagedInternal.ErrorStackWrapper.ErrorStack.Push(message);
        }
    }
}
