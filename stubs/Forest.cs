// Stands in for the data framework's forest types: the forest interface that relations extend, and
// the in-memory forest in which the stand-in keeps its stored links.
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces {
  public interface IForest<T> {
    IEnumerable<T> TopNodes { get; }
    IEnumerable<T> Children(T t);
  }
}

namespace torneTec.Common.Foundation.BasicDataStructures.Forest {
  /// <summary>
  /// Keeps the children of each parent in their order; a node may stand under several parents.
  /// </summary>
  public class Forest<T> : IForest<T> {
    private Dictionary<T, List<T>> children = new Dictionary<T, List<T>>();

    public IEnumerable<T> TopNodes {
      get {
        // Parents that stand under no other node.
        return children.Keys.Where(n => !children.Values.Any(l => l.Contains(n))).ToList();
      }
    }

    public IEnumerable<T> Children(T t) {
      List<T> l;
      return children.TryGetValue(t, out l) ? l.ToList() : new List<T>();
    }

    public IEnumerable<T> Parents(T t) {
      return children.Where(p => p.Value.Contains(t)).Select(p => p.Key).ToList();
    }

    public void Add(IEnumerable<T> items, T parent, T follower) {
      List<T> l;
      if (!children.TryGetValue(parent, out l))
        children[parent] = l = new List<T>();
      foreach (T item in items) {
        if (!l.Contains(item)) {
          // Before follower, at the end when follower is null or not among the children.
          int n = l.IndexOf(follower);
          l.Insert(n < 0 ? l.Count : n, item);
        }
      }
    }

    public void Remove(IEnumerable<T> items, T parent) {
      List<T> l;
      if (children.TryGetValue(parent, out l))
        foreach (T item in items)
          l.Remove(item);
    }
  }
}
