using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game anew for a test, as a launch would: an empty engine, and the game's static
/// records read again from the data folder (a new empty one for a fresh install).
/// </summary>
public static class Fresh
{
    private static readonly HashSet<Type> started = new HashSet<Type>();

    public static string Install()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        Relaunch();
        return dir;
    }

    /// <summary>Quits and launches again on the same data folder.</summary>
    public static void Relaunch()
    {
        Host.Reset();
        foreach (var type in new[] { typeof(SceneNavigator), typeof(UserStrategy), typeof(GameRecord), typeof(GameOptions),
            typeof(LanguageManager), typeof(InkColorManager), typeof(UserBehaviour) })
        {
            // A type's first start is the runtime's own. Later starts clear its static fields and
            // call its initializer again through IL, as reflection runs one only once on .NET 10.
            if (started.Add(type))
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                continue;
            }
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            if (type.TypeInitializer != null)
            {
                var rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, typeof(Fresh).Module, true);
                var il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }
    }
}
