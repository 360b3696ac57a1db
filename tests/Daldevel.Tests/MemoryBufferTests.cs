/*
 * Tests the native memory helpers. These cover named shared memory that one instance creates and
 * others open by name, unmanaged buffers that can be disposed more than once, and zero-terminated
 * UTF-8 strings passed as pointers. A last test checks values that the application descriptor
 * computes from constants and from the options.
 */
using System.Runtime.InteropServices;
using Daldevel.NativeSessions;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.Tests
{
    public class MemoryBufferTests
    {
        [Fact]
        public void SharedMemoryIsReadUnderItsName()
        {
            // A unique name for each run keeps the test clear of other segments.
            var name = "rdm-test-" + Guid.NewGuid();
            var owner = SharedMemoryBuffer.NewInstanceCreate(name, 4096);
            Marshal.WriteInt32(owner.Handle, 1234);

            // The reader maps the same memory and sees the owner's value through its own handle.
            var reader = SharedMemoryBuffer.NewInstanceRead(name, 4096);
            Assert.Equal(1234, Marshal.ReadInt32(reader.Handle));
            reader.Dispose();
            // The name is still taken after the reader's Dispose.
            Assert.Null(SharedMemoryBuffer.NewInstanceCreate(name, 4096));

            owner.Dispose();
            // Once the owner is disposed the name is gone, so opening it returns null; a size of
            // zero cannot be created either.
            Assert.Null(SharedMemoryBuffer.NewInstanceRead(name, 4096));
            Assert.Null(SharedMemoryBuffer.NewInstanceCreate(name, 0));
        }

        [Fact]
        public void UnmanagedMemoryDisposesTwice()
        {
            var buffer = UnmanagedMemoryBuffer.NewInstance(64);
            buffer.Dispose();
            buffer.Dispose();
            // The second Dispose does nothing, and the buffer then reads as empty.
            Assert.Equal((IntPtr.Zero, 0), (buffer.Handle, buffer.Size));
        }

        [Fact]
        public void Utf8StringIsTerminated()
        {
            using var text = new Utf8StringContainer("é");
            var bytes = new byte[3];
            Marshal.Copy(text, bytes, 0, 3);
            // The character's two UTF-8 bytes are followed by a terminating zero, and null text
            // converts to a zero pointer.
            Assert.Equal(new byte[] { 0xC3, 0xA9, 0 }, bytes);
            Assert.Equal(IntPtr.Zero, (IntPtr)new Utf8StringContainer(null));
        }

        [Fact]
        public void DescriptorComputesItsValues()
        {
            GtkFixture.Start();
            var descriptor = new RemoteDesktopManagerDescriptor();
            Assert.Equal("RemoteDesktopManager", descriptor.ApplicationNameNoSpace);
            Assert.Equal("RemoteDesktopManagerLayout1000.lyt", descriptor.DefaultLayoutFileName);
            Assert.Equal("https://vendor.example/data/RdmlinuxChangeHistoryUpdate.htm?utm_campaign=CheckUpdate", descriptor.ChangeHistoryUpdateUrl);
            Assert.EndsWith("ChangeHistoryBetaUpdate.htm?utm_campaign=CheckUpdate", descriptor.ChangeHistoryUpdateBetaUrl);

            OptionManager.Options.HttpBrowserLinkerRDMPort = 0;
            // A port option of zero falls back to the descriptor's default port; any other value
            // is used as given.
            Assert.Equal(19443, descriptor.HttpBrowserLinkerPort);
            OptionManager.Options.HttpBrowserLinkerRDMPort = 20000;
            Assert.Equal(20000, descriptor.HttpBrowserLinkerPort);
        }
    }
}
