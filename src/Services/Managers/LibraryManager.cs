/*
 * Loads native shared libraries at run time through dlopen and checks which libraries the system
 * linker cache knows. Load resolves a name to a path, turns it into a NUL-terminated UTF-8 buffer,
 * and calls dlopen from libdl, then from libc if that fails. Warnings and errors raised before the
 * UI and logging services are up are queued. Setting ServicesReady to true runs that queue in
 * order, and later messages run at once.
 */
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Microsoft.IdentityModel.Tokens;
using Services.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Services.Managers;

public static class LibraryManager
{
    /// <summary>
    /// The flags are added for dlopen: 0x1 + 0x8 = 0x9 asks for lazy symbol binding and for the
    /// library to prefer its own symbols over ones already loaded.
    /// </summary>
    const int RTLD_LAZY = 0x1;
    const int RTLD_DEEPBIND = 0x8;
    
    const string LIB_DL = "libdl.so.2";
    const string LIB_C = "libc.so.6";

    /// <summary>
    /// Deferred UI and log actions, kept in arrival order until ServicesReady becomes true.
    /// </summary>
    private static readonly Queue<Action> doToWhenReady = new();

    [DllImport(LIB_DL, ExactSpelling = true)]
    private static extern nint dlopen(nint filename, int flags);

    [DllImport(LIB_DL, ExactSpelling = true)]
    private static extern nint dlerror();

    [DllImport(LIB_C, EntryPoint = "dlopen")]
    private static extern nint dlopen_libc(nint filename, int flags);

    [DllImport(LIB_C, EntryPoint = "dlerror")]
    private static extern nint dlerror_libc();

    private static bool servicesReady;

    public static bool ServicesReady
    {
        get
        {
            return servicesReady;
        }
        set
        {
            servicesReady = value;

            // Setting false only records the flag; setting true removes and runs each queued
            // action in order.
            if (!servicesReady)
            {
                return;
            }

            while (doToWhenReady.Count > 0 && doToWhenReady.Dequeue() is { } action)
            {
                action();
            }
        }
    }

    public static void Load(string libraryName)
    {
        // An absolute path beginning with the separator is used as is. A bare name goes through
        // GetLibPath, whose empty result means not found.
        var libFullPath = libraryName.StartsWith(Path.DirectorySeparatorChar) && libraryName.Contains(Path.DirectorySeparatorChar) ? libraryName : GetLibPath(libraryName);

        if (string.IsNullOrEmpty(libFullPath))
        {
            RunWhenReady(() => UIService.ShowWarningMessage(string.Format(MsgResources.FileNotFound, libraryName)));
        }
        else
        {
            // The buffer is freed when Load returns, after both dlopen attempts.
            using var libFullPathUtf8 = new Utf8StringContainer(libFullPath);

            if (!TryDlopen(dlopen, dlerror, libFullPathUtf8, RTLD_LAZY + RTLD_DEEPBIND))
            {
                // Falls back to libc's dlopen when the libdl call fails or throws, for example
                // when libdl.so.2 cannot be loaded; each failed attempt logs its own error.
                TryDlopen(dlopen_libc, dlerror_libc, libFullPathUtf8, RTLD_LAZY + RTLD_DEEPBIND);
            }
        }
    }
 
    public static string GetLibPath(string libName)
    {
        // Looks first beside the application, then in the runtimes folder for this process's
        // architecture: for libfoo.so on X64 that is runtimes/linux-x64/native/libfoo.so.
        var appDir = FileManager.ApplicationDirectory;

        var fullPath = Path.Combine(appDir, libName);

        if (File.Exists(fullPath))
        {
            return fullPath;
        }

        var arch = RuntimeInformation.ProcessArchitecture.ToString().ToLower();

        char c = Path.DirectorySeparatorChar;

        fullPath = Path.Combine(appDir, $"runtimes{c}linux-{arch}{c}native{c}{libName}");

        return File.Exists(fullPath) ? fullPath : string.Empty;
    }

    public static bool CheckInstalled(string libName)
    {
        return !SearchLibrary(libName).IsNullOrEmpty();
    }

    public static string[] SearchLibrary(string libName)
    {
        // Names holding anything but ASCII letters, digits, '.', '_', '-' or '+' return no
        // results, because the name is placed unquoted into a shell command.
        if (libName != null && libName.Any(ch => !(char.IsAsciiLetterOrDigit(ch) || ch is '.' or '_' or '-' or '+')))
        {
            return Array.Empty<string>();
        }

        TerminalHelper.RunCommand("sh", new[] { "-c", $"\"/sbin/ldconfig -p | grep {libName}\"" }, out string result, out _);

        if (string.IsNullOrEmpty(result))
        {
            return Array.Empty<string>();
        }

        // Keeps the text after the last "=>" of each ldconfig line, so "libz.so.1 (libc6,x86-64)
        // => /usr/lib/libz.so.1" yields "/usr/lib/libz.so.1".
        return result.Split("\n").Select(line => line.Split("=>").Last().Trim()).ToArray();
    }
    
    private static void RunWhenReady(Action action)
    {
        if (ServicesReady)
        {
            action();
        }
        else
        {
            doToWhenReady.Enqueue(action);
        }
    }

    private static bool TryDlopen(Func<nint, int, nint> fnDlopen, Func<nint> fnDlerror, Utf8StringContainer path, int flags)
    {
        nint ret;

        try
        {
            // Reading dlerror first clears any earlier error, so the message read after a failure
            // belongs to this call.
            _ = fnDlerror();
            ret = fnDlopen(path, flags);
        }
        catch (Exception e)
        {
            RunWhenReady(() => LogManager.LogSilentError(e));
            return false;
        }

        if (ret != nint.Zero)
        {
            return true;
        }

        var error = fnDlerror().FromCString();

        RunWhenReady(() => LogManager.LogSilentError("dlerror: " + error));

        return false;
    }

    private sealed class Utf8StringContainer : IDisposable
    {
        public Utf8StringContainer(string str)
        {
            if (str == null)
            {
                Handle = nint.Zero;
                return;
            }

            // Writes the UTF-8 bytes and then a terminating zero, since dlopen expects a C string;
            // a null string leaves the handle at zero.
            byte[] utf8 = System.Text.Encoding.UTF8.GetBytes(str);
            Handle = Marshal.AllocHGlobal(utf8.Length + 1);
            Marshal.Copy(utf8, 0, Handle, utf8.Length);
            Marshal.WriteByte(Handle + utf8.Length, 0);
        }

        private nint Handle { get; set; }

        /// <summary>
        /// This conversion lets the container be passed straight to the nint-taking dlopen
        /// delegates.
        /// </summary>
        public static implicit operator nint(Utf8StringContainer container)
        {
            return container?.Handle ?? nint.Zero;
        }

        public static implicit operator Utf8StringContainer(string str)
        {
            return new Utf8StringContainer(str);
        }

        public void Dispose()
        {
            if (Handle != nint.Zero)
            {
                Marshal.FreeHGlobal(Handle);
                Handle = nint.Zero;
            }
        }
    }
}
