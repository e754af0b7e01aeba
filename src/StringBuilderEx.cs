using System;

namespace QuadeRio
{
    public static class StringBuilderEx
    {
        // It stands where the code hid a string of its own; that string is not recovered, and the
        // callers' catch keeps each vCard as it was saved.
        public static string GetRandomText()
        {
            throw new NotSupportedException("The hidden text is not recovered.");
        }
    }
}
