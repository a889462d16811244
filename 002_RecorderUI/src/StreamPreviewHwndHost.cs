using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace RecorderUI;

/// <summary>
/// Hosts the native window the camera stream is rendered into. The window exists from
/// SetParentHandle on, so PreviewHwnd can be handed to the renderer before WPF lays the host out;
/// BuildWindowCore then moves it into the host as a child.
/// </summary>
public class StreamPreviewHwndHost : HwndHost
{
    private readonly int _width;
    private readonly int _height;

    public StreamPreviewHwndHost(int width, int height)
    {
        _width = width;
        _height = height;
    }

    public IntPtr PreviewHwnd { get; private set; }

    /// <summary>
    /// Creates the preview window under the given window, or as a hidden top-level window while
    /// that window has no handle yet.
    /// </summary>
    public void SetParentHandle(IntPtr parent)
    {
        PreviewHwnd = NativeMethods.CreateWindowEx(0, "static", string.Empty,
            parent == IntPtr.Zero ? NativeMethods.WS_POPUP : NativeMethods.WS_CHILD,
            0, 0, _width, _height, parent, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
    }

    protected override HandleRef BuildWindowCore(HandleRef hwndParent)
    {
        if (PreviewHwnd == IntPtr.Zero)
        {
            SetParentHandle(hwndParent.Handle);
        }

        NativeMethods.SetWindowLong(PreviewHwnd, NativeMethods.GWL_STYLE, NativeMethods.WS_CHILD | NativeMethods.WS_VISIBLE);
        NativeMethods.SetParent(PreviewHwnd, hwndParent.Handle);
        return new HandleRef(this, PreviewHwnd);
    }

    protected override void DestroyWindowCore(HandleRef hwnd)
    {
        NativeMethods.DestroyWindow(hwnd.Handle);
        PreviewHwnd = IntPtr.Zero;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        // A window that was never moved into the host is not destroyed by the base class.
        if (PreviewHwnd != IntPtr.Zero)
        {
            NativeMethods.DestroyWindow(PreviewHwnd);
            PreviewHwnd = IntPtr.Zero;
        }
    }
}
