// Puts the game's static fields back to their values at process start, so a relaunch in the same
// process (the tests quit and launch again) starts as a new player process would.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Example
{
    internal static class FreshProcess
    {
        static Dictionary<FieldInfo, object> initialValues;

        /// <summary>The first call records the statics of the game and plug-in assemblies; later calls restore them.</summary>
        internal static void Reset()
        {
            var fields = new List<FieldInfo>();
            foreach (var assembly in new[] { typeof(GameManager).Assembly, typeof(DG.Tweening.Ease).Assembly })
            {
                foreach (var type in assembly.GetTypes())
                {
                    if (type.IsGenericTypeDefinition)
                    {
                        continue;
                    }
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsInitOnly && !field.IsLiteral)
                        {
                            fields.Add(field);
                        }
                    }
                }
            }
            if (initialValues == null)
            {
                initialValues = new Dictionary<FieldInfo, object>();
                foreach (var field in fields)
                {
                    initialValues[field] = field.GetValue(null) is Array array ? array.Clone() : field.GetValue(null);
                }
                return;
            }
            foreach (var pair in initialValues)
            {
                pair.Key.SetValue(null, pair.Value is Array array ? array.Clone() : pair.Value);
            }
        }
    }
}
