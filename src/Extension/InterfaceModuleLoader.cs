/*
 * Collects concrete classes assignable to TInterface from assemblies in a folder, the executing
 * assembly or the whole app domain, then hands each one to a callback. Instances come only from
 * Create, and every method returns the same loader, so calls chain. The set keeps each type once
 * however many sources find it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Scada.Extension;

public class InterfaceModuleLoader<TInterface>
{
    private readonly HashSet<Type> _moduleTypes = new();

    private InterfaceModuleLoader() { }

    public static InterfaceModuleLoader<TInterface> Create()
    {
        return new InterfaceModuleLoader<TInterface>();
    }

    public InterfaceModuleLoader<TInterface> LoadModuleTypes(string dir, string searchPattern)
    {
        if (!Directory.Exists(dir))
            return this;

        // Each matching file is loaded on its own, and a file that fails to load is skipped
        // without stopping the rest.
        var files = Directory.GetFiles(dir, searchPattern);

        foreach (var file in files)
        {
            try
            {
                var asm = Assembly.LoadFrom(file);
                AddMatchingTypes(asm);
            }
            catch
            {
            }
        }
        return this;
    }

    public InterfaceModuleLoader<TInterface> LoadFromCurrentAssembly()
    {
        var asm = Assembly.GetExecutingAssembly();
        AddMatchingTypes(asm);
        return this;
    }

    public InterfaceModuleLoader<TInterface> ForEach(Action<Type> action)
    {
        // The set's iteration order is unspecified, so the action must not depend on the order in
        // which types are visited.
        foreach (var type in _moduleTypes)
        {
            action(type);
        }
        return this;
    }

    private void AddMatchingTypes(Assembly asm)
    {
        try
        {
            // If GetTypes throws a ReflectionTypeLoadException, the types that did load are still
            // scanned; the rest are null. Any other failure makes the assembly contribute nothing.
            Type?[] types;
            try { types = asm.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types; }
            foreach (var type in types)
            {
                if (type != null &&
                    typeof(TInterface).IsAssignableFrom(type) &&
                    type.IsClass &&
                    !type.IsAbstract)
                {
                    _moduleTypes.Add(type);
                }
            }
        }
        catch
        {
        }
    }
    public InterfaceModuleLoader<TInterface> LoadFromAppDomain()
    {
        // Only assemblies already loaded at the time of the call are scanned.
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            AddMatchingTypes(asm);
        }
        return this;
    }
}
