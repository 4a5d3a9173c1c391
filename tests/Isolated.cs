using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

/// <summary>
/// The game keeps its state in statics, as a Unity game does; a test that starts game parts in this
/// process runs its own body again in a fresh load of the game, so no test sees another's state.
/// </summary>
public static class Isolated
{
    static bool inside;

    /// <summary>True in the fresh load where the test's body runs.</summary>
    public static bool Inside => inside;

    /// <summary>True when the test ran in a fresh load (the caller returns); false inside that load.</summary>
    public static bool Fork(object test, [CallerMemberName] string method = null)
    {
        if (inside) return false;
        var context = new FreshLoad();
        try
        {
            var assembly = context.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location);
            assembly.GetType(typeof(Isolated).FullName).GetField(nameof(inside), BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
            var type = assembly.GetType(test.GetType().FullName);
            type.GetMethod(method).Invoke(Activator.CreateInstance(type), null);
        }
        catch (TargetInvocationException e)
        {
            throw new Exception(e.InnerException.Message, e.InnerException);
        }
        finally
        {
            context.Unload();
        }
        return true;
    }

    /// <summary>Gives the saves and settings a new empty folder (XDG_CONFIG_HOME, which the process shares), so a
    /// test reads no profile or Config.dat that another test left.</summary>
    public static void NewConfigFolder() =>
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"))).FullName);

    class FreshLoad : AssemblyLoadContext
    {
        public FreshLoad() : base(isCollectible: true) { }

        protected override Assembly Load(AssemblyName name)
        {
            var file = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return File.Exists(file) ? LoadFromAssemblyPath(file) : null;
        }
    }
}
