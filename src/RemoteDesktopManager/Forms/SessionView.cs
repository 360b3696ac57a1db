using System.Runtime.InteropServices;
using Daldevel.NativeSessions;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Forms
{
    /// <summary>
    /// The plainest view of a VNC or RDP session: a window that paints the session's memory buffer
    /// (4 bytes a pixel) where the session updates it, takes the session's size and cursors, and
    /// sends the session the mouse and the keys. Closing the window disconnects the session.
    /// </summary>
    public class SessionView : Gtk.Window
    {
        private readonly IVNCSession vnc;
        private readonly RDPSandbox rdp;
        private int buttonMask;
        private bool closed;

        /// <summary>
        /// A view of a connected VNC or ARD session.
        /// </summary>
        public SessionView(string title, IVNCSession session) : this(title)
        {
            vnc = session;
            session.RegionUpdated = RegionUpdated;
            session.DesktopSizeChanged = DesktopSizeChanged;
            Resize(session.Width, session.Height);
        }

        /// <summary>
        /// A view of a connected RDP session of the helper program; the view closes when the
        /// session ends.
        /// </summary>
        public SessionView(string title, RDPSandbox session) : this(title)
        {
            rdp = session;
            session.RegionUpdated = RegionUpdated;
            session.DesktopSizeChanged = DesktopSizeChanged;
            session.CursorChanged = cursor => OnGtkThread(() => Window.Cursor = cursor == null ? null : NewCursor(cursor));
            session.Disconnected = () => OnGtkThread(() =>
            {
                closed = true;
                Destroy();
            });
            Resize(session.Width, session.Height);
        }

        /// <summary>
        /// The wrapper GTK makes of a view whose managed object is gone, so that its last signals
        /// still find one.
        /// </summary>
        public SessionView(IntPtr raw) : base(raw)
        {
        }

        private SessionView(string title) : base(title)
        {
            AppPaintable = true;
            AddEvents((int)(Gdk.EventMask.ButtonPressMask | Gdk.EventMask.ButtonReleaseMask | Gdk.EventMask.PointerMotionMask | Gdk.EventMask.ScrollMask));
        }

        protected override bool OnDrawn(Cairo.Context cr)
        {
            var buffer = vnc != null ? vnc.MemoryBuffer : rdp.MemoryBuffer;
            int width = vnc != null ? vnc.Width : rdp.Width, height = vnc != null ? vnc.Height : rdp.Height;
            if (buffer == null || buffer.Size < width * height * 4)
            {
                return true;
            }

            lock (buffer.Lock)
            {
                using var surface = new Cairo.ImageSurface(buffer.Handle, Cairo.Format.Rgb24, width, height, width * 4);
                cr.SetSourceSurface(surface, 0, 0);
                cr.Paint();
            }

            return true;
        }

        protected override bool OnDeleteEvent(Gdk.Event evnt)
        {
            closed = true;
            if (vnc != null)
            {
                vnc.Disconnect();
            }
            else
            {
                ThreadManager.ExecuteInBackground(rdp.Disconnect);
            }

            return base.OnDeleteEvent(evnt);
        }

        protected override bool OnKeyPressEvent(Gdk.EventKey evnt)
        {
            SendKey(evnt, true);
            return true;
        }

        protected override bool OnKeyReleaseEvent(Gdk.EventKey evnt)
        {
            SendKey(evnt, false);
            return true;
        }

        protected override bool OnButtonPressEvent(Gdk.EventButton evnt)
        {
            SendButton(evnt.Button, true, (int)evnt.X, (int)evnt.Y);
            return true;
        }

        protected override bool OnButtonReleaseEvent(Gdk.EventButton evnt)
        {
            SendButton(evnt.Button, false, (int)evnt.X, (int)evnt.Y);
            return true;
        }

        protected override bool OnMotionNotifyEvent(Gdk.EventMotion evnt)
        {
            if (vnc != null)
            {
                vnc.SendMouseInput(buttonMask, (int)evnt.X, (int)evnt.Y);
            }
            else
            {
                rdp.Session.SendMouseInput(RDPConstants.PTRFLAGS_MOVE, (int)evnt.X, (int)evnt.Y);
            }

            return true;
        }

        /// <summary>
        /// The wheel: VNC buttons 4 (up) and 5 (down) pressed and released; one RDP wheel notch.
        /// </summary>
        protected override bool OnScrollEvent(Gdk.EventScroll evnt)
        {
            bool up = evnt.Direction == Gdk.ScrollDirection.Up;
            if (vnc != null)
            {
                vnc.SendMouseInput(buttonMask | (up ? 8 : 16), (int)evnt.X, (int)evnt.Y);
                vnc.SendMouseInput(buttonMask, (int)evnt.X, (int)evnt.Y);
            }
            else
            {
                rdp.Session.SendMouseInput(RDPConstants.PTRFLAGS_WHEEL | (up ? 0x78 : RDPConstants.PTRFLAGS_WHEEL_NEGATIVE | 0x88), (int)evnt.X, (int)evnt.Y);
            }

            return true;
        }

        private void SendKey(Gdk.EventKey evnt, bool down)
        {
            if (vnc != null)
            {
                vnc.SendKeyboardInput(evnt.KeyValue, down);
            }
            else
            {
                rdp.Session.SendKeyboardInput(evnt.Key, evnt.State, evnt.KeyValue, evnt.HardwareKeycode, down);
            }
        }

        /// <summary>
        /// Buttons 1 to 3 (left, middle, right): VNC takes the mask of the buttons held, RDP the
        /// button's flag with DOWN when pressed.
        /// </summary>
        private void SendButton(uint button, bool down, int x, int y)
        {
            if (button is < 1 or > 3)
            {
                return;
            }

            if (vnc != null)
            {
                int bit = 1 << (int)(button - 1);
                buttonMask = down ? buttonMask | bit : buttonMask & ~bit;
                vnc.SendMouseInput(buttonMask, x, y);
            }
            else
            {
                int flag = button == 1 ? RDPConstants.PTRFLAGS_LBUTTON : button == 2 ? RDPConstants.PTRFLAGS_MBUTTON : RDPConstants.PTRFLAGS_RBUTTON;
                rdp.Session.SendMouseInput(flag | (down ? RDPConstants.PTRFLAGS_DOWN : 0), x, y);
            }
        }

        private void RegionUpdated(int x, int y, int width, int height)
        {
            OnGtkThread(() => QueueDrawArea(x, y, width, height));
        }

        private void DesktopSizeChanged(int width, int height)
        {
            OnGtkThread(() =>
            {
                Resize(width, height);
                QueueDraw();
            });
        }

        /// <summary>
        /// A GDK cursor of the session's cursor, its BGRA pixels turned to RGBA.
        /// </summary>
        private Gdk.Cursor NewCursor(RDPSandbox.Cursor cursor)
        {
            var pixbuf = new Gdk.Pixbuf(Gdk.Colorspace.Rgb, true, 8, cursor.Width, cursor.Height);
            var pixels = (byte[])cursor.Pixels.Clone();
            for (int i = 0; i < pixels.Length; i += 4)
            {
                (pixels[i], pixels[i + 2]) = (pixels[i + 2], pixels[i]);
            }

            Marshal.Copy(pixels, 0, pixbuf.Pixels, pixels.Length);
            return new Gdk.Cursor(Display, pixbuf, cursor.HotX, cursor.HotY);
        }

        /// <summary>
        /// Runs the action on the GTK thread later, unless the window is closed by then.
        /// </summary>
        private void OnGtkThread(Action action)
        {
            ThreadManager.Invoke(() =>
            {
                if (!closed)
                {
                    action();
                }
            }, true);
        }
    }
}
