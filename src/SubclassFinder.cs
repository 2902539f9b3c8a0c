/*
 * Creates one instance of every concrete subclass of T found in T's own assembly, passing the same
 * constructor arguments to each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

static public class SubclassFinder
{
    static public IEnumerable<T> FindDerivedTypes<T>(params object[] args) where T : class
    {
        var found = new List<T>();

        Type[] types = Assembly.GetAssembly((typeof(T))).GetTypes();
        IEnumerable<Type> subclasses = types.Where(t => t.IsClass && !t.IsAbstract && t.IsSubclassOf(typeof(T)));

        foreach (var t in subclasses)
        {
            // Activator throws when a subclass has no constructor matching args.
            found.Add(Activator.CreateInstance(t, args) as T);
        }

        return found;
    }
}
