// Stand-in for the Godot engine, the game's host: it fills the engine's function table, starts the game
// through its own entry point and does the engine's part for one scene that holds the Node script.
#:project ../src/Program.csproj
#:property AllowUnsafeBlocks=true
using System.Reflection;
using System.Runtime.InteropServices;
using Godot.Bridge;
using Godot.NativeInterop;

// Fills the function table, starts the game assembly, then calls _Ready and one _Process on a lone
// Node, where Godot would keep processing frames.
unsafe
{
    var fields = typeof(NativeFuncs).GetNestedType("UnmanagedCallbacks", BindingFlags.NonPublic)!
        .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    nint* table = stackalloc nint[fields.Length];
    for (int i = 0; i < fields.Length; i++)
    {
        table[i] = fields[i].Name switch
        {
            "godotsharp_string_new_with_utf16_chars" => (nint)(delegate* unmanaged<nint*, char*, void>)&GodotEngine.NewString,
            "godotsharp_print" => (nint)(delegate* unmanaged<nint*, void>)&GodotEngine.Print,
            "godotsharp_get_class_constructor" => (nint)(delegate* unmanaged<nint, nint>)&GodotEngine.GetClassConstructor,
            // The engine holds the classes' methods and the registered script.
            "godotsharp_method_bind_get_method_with_compatibility" or "godotsharp_internal_script_load"
                => (nint)(delegate* unmanaged<nint>)&GodotEngine.Found,
            _ => (nint)(delegate* unmanaged<nint>)&GodotEngine.Nothing,
        };
    }

    var init = (delegate* unmanaged<nint, nint, nint, int, godot_bool>)typeof(Node).Assembly.GetType("GodotPlugins.Game.Main")!
        .GetMethod("InitializeFromGameProject", BindingFlags.NonPublic | BindingFlags.Static)!.MethodHandle.GetFunctionPointer();
    ManagedCallbacks callbacks;
    if (init(0, (nint)(&callbacks), (nint)table, fields.Length * sizeof(nint)) != godot_bool.True)
    {
        return 1;
    }

    var node = new Node();
    node._Ready();
    node._Process(1.0 / 60);
    return 0;
}

static unsafe class GodotEngine
{
    [UnmanagedCallersOnly]
    public static void NewString(nint* dest, char* chars) => *dest = Marshal.StringToHGlobalUni(new string(chars));

    [UnmanagedCallersOnly]
    public static void Print(nint* text) => Console.WriteLine(Marshal.PtrToStringUni(*text));

    [UnmanagedCallersOnly]
    public static nint GetClassConstructor(nint className) => (nint)(delegate* unmanaged<godot_bool, nint>)&Construct;

    /// <summary>
    /// Returns a bare allocation rather than a native engine object, and ignores refCounted.
    /// </summary>
    [UnmanagedCallersOnly]
    public static nint Construct(godot_bool refCounted) => Marshal.AllocHGlobal(sizeof(nint));

    [UnmanagedCallersOnly]
    public static nint Found() => 1;

    [UnmanagedCallersOnly]
    public static nint Nothing() => 0;
}
