// Plug-in stand-in for the LiquidFun wrapper: the handles that stand for native pointers (world, bodies, systems,
// groups, shapes) and the unmanaged buffers that the LPAPI calls return.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static class LPHandles
{
    static readonly Dictionary<IntPtr, object> _objects = new Dictionary<IntPtr, object>();
    static long _next = 1;

    internal static IntPtr Add(object target)
    {
        IntPtr ptr = new IntPtr(_next++);
        _objects[ptr] = target;
        return ptr;
    }

    internal static T Get<T>(IntPtr ptr) where T : class
    {
        object target;
        return _objects.TryGetValue(ptr, out target) ? target as T : null;
    }

    internal static void Remove(IntPtr ptr)
    {
        _objects.Remove(ptr);
    }
}

/// <summary>
/// One reusable block of unmanaged memory, as the native library keeps one result buffer per call.
/// </summary>
internal class LPBuffer
{
    IntPtr _ptr = IntPtr.Zero;
    int _bytes;

    IntPtr reserve(int bytes)
    {
        bytes = Math.Max(bytes, 4);
        if (bytes > _bytes)
        {
            if (_ptr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ptr);
            }
            _ptr = Marshal.AllocHGlobal(bytes);
            _bytes = bytes;
        }
        return _ptr;
    }

    internal IntPtr Write(int[] data)
    {
        IntPtr ptr = reserve(data.Length * 4);
        Marshal.Copy(data, 0, ptr, data.Length);
        return ptr;
    }

    internal IntPtr Write(float[] data)
    {
        IntPtr ptr = reserve(data.Length * 4);
        Marshal.Copy(data, 0, ptr, data.Length);
        return ptr;
    }
}
