// Stands in for the data framework's data management: data kernels and the accesses on them, the
// container a host hands to its relations, generators, and the registry of relation providers, all
// kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using TorneTec.Hbc.Data.Helpers.RelationAccessor;

namespace TorneTec.Hbc.Data.Management {
  /// <summary>
  /// Marks a class whose static provider methods serve the named relations.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public class RelationAccessorAttribute : Attribute {
    public RelationAccessorAttribute(string name) {
      Name = name;
    }

    public string Name { get; private set; }
  }

  /// <summary>
  /// Marks a static method that makes the named relation from an IInitializationInfo and the arguments.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method)]
  public class RelationAccessorProviderAttribute : Attribute {
    public RelationAccessorProviderAttribute(string name) {
      Name = name;
    }

    public string Name { get; private set; }
  }

  public interface IInitializationInfo {
    /// <summary>
    /// The access the relation was asked from.
    /// </summary>
    Access Access { get; }
    /// <summary>
    /// The data kernel of that access.
    /// </summary>
    Access BaseAccess { get; }
  }

  /// <summary>
  /// A data kernel, or an access made on one that shares its data.
  /// </summary>
  public class Access {
    public Access() {
      DataAspect = new DataAspect(this, null);
    }

    public Access(Access kernel) {
      DataAspect = new DataAspect(this, kernel.DataAspect);
    }

    public DataAspect DataAspect { get; private set; }
  }

  /// <summary>
  /// Holds what a host hands to its relations, each under its type and a name.
  /// </summary>
  public class Container {
    private Dictionary<(Type, string), object> items = new Dictionary<(Type, string), object>();

    public void Add<T>(T item, string name = "") {
      items[(typeof(T), name)] = item;
    }

    public T Get<T>() {
      return Get<T>("");
    }

    public T Get<T>(string name) {
      return (T)items[(typeof(T), name)];
    }
  }

  public class DataAspect : IInitializationInfo {
    private Access access;
    // The kernel's aspect, which keeps the data; itself for a kernel.
    private DataAspect kernel;
    private Dictionary<string, Func<IInitializationInfo, IList, IRelationAccessor>> providers = new Dictionary<string, Func<IInitializationInfo, IList, IRelationAccessor>>();
    private Dictionary<string, Forest<IObjectBase>> forests = new Dictionary<string, Forest<IObjectBase>>();
    private Dictionary<string, List<IObjectBase>> entities = new Dictionary<string, List<IObjectBase>>();
    private int serial;

    internal DataAspect(Access access, DataAspect kernel) {
      this.access = access;
      this.kernel = kernel ?? this;
      if (kernel == null)
        Load(typeof(DataAspect).Assembly);
    }

    Access IInitializationInfo.Access {
      get { return access; }
    }

    Access IInitializationInfo.BaseAccess {
      get { return kernel.access; }
    }

    /// <summary>
    /// Registers the provider methods of each relation accessor class in the assembly, as a host
    /// loads a plug-in.
    /// </summary>
    public void Load(Assembly assembly) {
      foreach (Type type in assembly.GetTypes().Where(t => t.IsDefined(typeof(RelationAccessorAttribute))))
        foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
          foreach (RelationAccessorProviderAttribute attribute in method.GetCustomAttributes<RelationAccessorProviderAttribute>())
            kernel.providers[attribute.Name] = method.CreateDelegate<Func<IInitializationInfo, IList, IRelationAccessor>>();
    }

    /// <summary>
    /// The relation of a registered provider; else the objects of a type ("...Entities"), a stored
    /// relation read from child to parent ("...Inverse"), or the stored relation of that name.
    /// </summary>
    public IRelationAccessor GetRelationAccessor(string name, params object[] args) {
      Func<IInitializationInfo, IList, IRelationAccessor> provider;
      if (kernel.providers.TryGetValue(name, out provider))
        return provider(this, args);
      if (name.EndsWith("Entities"))
        return new EntitiesRelationAccessor(Entities(name.Substring(0, name.Length - "Entities".Length)));
      if (name.EndsWith("Inverse"))
        return new InverseRelationAccessor(Forest(name.Substring(0, name.Length - "Inverse".Length)));
      return new StoredRelationAccessor(Forest(name));
    }

    public IGenerator<T> GetGenerator<T>(string name) where T : IObjectBase {
      return new Generator<T>(this, name);
    }

    private Forest<IObjectBase> Forest(string name) {
      Forest<IObjectBase> forest;
      if (!kernel.forests.TryGetValue(name, out forest))
        kernel.forests[name] = forest = new Forest<IObjectBase>();
      return forest;
    }

    private List<IObjectBase> Entities(string type) {
      List<IObjectBase> l;
      if (!kernel.entities.TryGetValue(type, out l))
        kernel.entities[type] = l = new List<IObjectBase>();
      return l;
    }

    internal IObjectBase Make(string type, string name) {
      IObjectBase obj = new KernelObject(++kernel.serial, name);
      Entities(type).Add(obj);
      return obj;
    }
  }

  class Generator<T> : IGenerator<T> where T : IObjectBase {
    private DataAspect aspect;
    private string type;

    public Generator(DataAspect aspect, string type) {
      this.aspect = aspect;
      this.type = type;
    }

    public T Generate() {
      return (T)aspect.Make(type, null);
    }

    public T Generate(T original) {
      return (T)aspect.Make(type, original.Name);
    }
  }

  /// <summary>
  /// An object of the kernel, told apart from others by reference; it prints as its name and the
  /// serial number the kernel gave it.
  /// </summary>
  class KernelObject : IObjectBase {
    private int serial;

    public KernelObject(int serial, string name) {
      this.serial = serial;
      Name = name;
    }

    public string Name { get; set; }

    public override string ToString() {
      return Name + "#" + serial;
    }
  }
}
