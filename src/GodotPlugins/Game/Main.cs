/*
 * Engine entry point that sets up the game's managed side: it routes the core API's native imports
 * through the engine library handle, loads the engine callback table, registers this assembly's
 * scripts and writes managed callbacks back.
 */
using Godot.NativeInterop;

namespace GodotPlugins.Game;

internal static class Main
{
    [global::System.Runtime.InteropServices.UnmanagedCallersOnly(EntryPoint = "godotsharp_game_main_init")]
    private static godot_bool InitializeFromGameProject(nint godotDllHandle, nint outManagedCallbacks, nint unmanagedCallbacks, int unmanagedCallbacksSize)
    {
        try
        {
            global::System.Runtime.InteropServices.DllImportResolver dllImportResolver = new GodotDllImportResolver(godotDllHandle).OnResolveDllImport;

            var coreApiAssembly = typeof(global::Godot.GodotObject).Assembly;

            global::System.Runtime.InteropServices.NativeLibrary.SetDllImportResolver(coreApiAssembly, dllImportResolver);

            NativeFuncs.Initialize(unmanagedCallbacks, unmanagedCallbacksSize);

            global::Godot.Bridge.ScriptManagerBridge.LookupScriptsInAssembly(typeof(Main).Assembly);

            global::Godot.Bridge.ManagedCallbacks.Create(outManagedCallbacks);

            return godot_bool.True;
        }
        catch (global::System.Exception e)
        {
            // Exceptions must not escape an UnmanagedCallersOnly method, so any failure is logged
            // and reported as False.
            global::System.Console.Error.WriteLine(e);
            return godot_bool.False;
        }
    }
}
