// Stands in for the data framework's relation accessors: the decorator that the plug-in's accessors
// derive from, and the relations that the framework serves itself, kept in memory.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using TorneTec.Hbc.Data.Helpers.Misc;
using TorneTec.Hbc.Data.Management;

namespace TorneTec.Hbc.Data.Helpers.RelationAccessor {
  /// <summary>
  /// Hands every call on to the decorated relation.
  /// </summary>
  public class DecoratorRelationAccessor : IRelationAccessor {
    public IRelationAccessor Decorated { get; set; }

    public virtual IEnumerable<IObjectBase> TopNodes {
      get { return Decorated.TopNodes; }
    }

    public virtual IEnumerable<IObjectBase> Children(IObjectBase t) {
      return Decorated.Children(t);
    }

    public virtual IResult Add(IEnumerable<IObjectBase> eN, IObjectBase parent, IObjectBase follower) {
      return Decorated.Add(eN, parent, follower);
    }

    // A single item goes through the list Add, so an override that refuses the list refuses both.
    IResult IRelationAccessor.Add(IObjectBase obj, IObjectBase parent, IObjectBase follower) {
      return Add(new[] { obj }, parent, follower);
    }

    public virtual IResult Remove(IEnumerable<IObjectBase> eN, IObjectBase parent) {
      return Decorated.Remove(eN, parent);
    }
  }

  /// <summary>
  /// Reads nothing and refuses edits; the relations below override what they serve.
  /// </summary>
  public class InvalidRelationAccessor : IRelationAccessor {
    public virtual IEnumerable<IObjectBase> TopNodes {
      get { return new List<IObjectBase>(); }
    }

    public virtual IEnumerable<IObjectBase> Children(IObjectBase t) {
      return new List<IObjectBase>();
    }

    public virtual IResult Add(IEnumerable<IObjectBase> eN, IObjectBase parent, IObjectBase follower) {
      return Result.Error;
    }

    IResult IRelationAccessor.Add(IObjectBase obj, IObjectBase parent, IObjectBase follower) {
      return Add(new[] { obj }, parent, follower);
    }

    public virtual IResult Remove(IEnumerable<IObjectBase> eN, IObjectBase parent) {
      return Result.Error;
    }
  }

  /// <summary>
  /// Lists every object generated under one type.
  /// </summary>
  class EntitiesRelationAccessor : InvalidRelationAccessor {
    private List<IObjectBase> objects;

    public EntitiesRelationAccessor(List<IObjectBase> objects) {
      this.objects = objects;
    }

    public override IEnumerable<IObjectBase> TopNodes {
      get { return objects.ToList(); }
    }
  }

  /// <summary>
  /// A relation whose links are stored in the kernel's forest of that name.
  /// </summary>
  class StoredRelationAccessor : InvalidRelationAccessor {
    private Forest<IObjectBase> forest;

    public StoredRelationAccessor(Forest<IObjectBase> forest) {
      this.forest = forest;
    }

    public override IEnumerable<IObjectBase> TopNodes {
      get { return forest.TopNodes; }
    }

    public override IEnumerable<IObjectBase> Children(IObjectBase t) {
      return forest.Children(t);
    }

    public override IResult Add(IEnumerable<IObjectBase> eN, IObjectBase parent, IObjectBase follower) {
      forest.Add(eN, parent, follower);
      return Result.Success;
    }

    public override IResult Remove(IEnumerable<IObjectBase> eN, IObjectBase parent) {
      forest.Remove(eN, parent);
      return Result.Success;
    }
  }

  /// <summary>
  /// Reads a stored relation from child to parent.
  /// </summary>
  class InverseRelationAccessor : InvalidRelationAccessor {
    private Forest<IObjectBase> forest;

    public InverseRelationAccessor(Forest<IObjectBase> forest) {
      this.forest = forest;
    }

    public override IEnumerable<IObjectBase> Children(IObjectBase t) {
      return forest.Parents(t);
    }
  }

  /// <summary>
  /// Serves TopNodes, Children, Add and Remove each from its own relation.
  /// </summary>
  class RedirectRelationAccessor : InvalidRelationAccessor {
    private IRelationAccessor iRelTopNodes, iRelChildren, iRelAdd, iRelRemove;

    public RedirectRelationAccessor(IRelationAccessor iRelTopNodes, IRelationAccessor iRelChildren, IRelationAccessor iRelAdd, IRelationAccessor iRelRemove) {
      this.iRelTopNodes = iRelTopNodes;
      this.iRelChildren = iRelChildren;
      this.iRelAdd = iRelAdd;
      this.iRelRemove = iRelRemove;
    }

    public override IEnumerable<IObjectBase> TopNodes {
      get { return iRelTopNodes.TopNodes; }
    }

    public override IEnumerable<IObjectBase> Children(IObjectBase t) {
      return iRelChildren.Children(t);
    }

    public override IResult Add(IEnumerable<IObjectBase> eN, IObjectBase parent, IObjectBase follower) {
      return iRelAdd.Add(eN, parent, follower);
    }

    public override IResult Remove(IEnumerable<IObjectBase> eN, IObjectBase parent) {
      return iRelRemove.Remove(eN, parent);
    }
  }

  /// <summary>
  /// Joins the children that each relation gives, in their order.
  /// </summary>
  class ConcatenateDispatchRelationAccessor : InvalidRelationAccessor {
    private IEnumerable<IRelationAccessor> relations;

    public ConcatenateDispatchRelationAccessor(IEnumerable<IRelationAccessor> relations) {
      this.relations = relations;
    }

    public override IEnumerable<IObjectBase> Children(IObjectBase t) {
      return relations.SelectMany(r => r.Children(t)).ToList();
    }
  }

  /// <summary>
  /// Follows the relations one after another.
  /// </summary>
  class RelationChainRelationAccessor : InvalidRelationAccessor {
    private IEnumerable<IRelationAccessor> relations;

    public RelationChainRelationAccessor(IEnumerable<IRelationAccessor> relations) {
      this.relations = relations;
    }

    public override IEnumerable<IObjectBase> Children(IObjectBase t) {
      IEnumerable<IObjectBase> l = new[] { t };
      foreach (IRelationAccessor r in relations)
        l = l.SelectMany(r.Children).ToList();
      return l;
    }
  }

  /// <summary>
  /// The relations the framework provides itself; the first argument of each is the container.
  /// </summary>
  [RelationAccessor("torneTec_EIF_Invalid")]
  [RelationAccessor("torneTec_EIF_Redirect")]
  [RelationAccessor("torneTec_EIF_ConcatenateDispatch")]
  [RelationAccessor("torneTec_EIF_RelationChain")]
  public static class Relations {
    [RelationAccessorProvider("torneTec_EIF_Invalid")]
    public static IRelationAccessor Invalid(IInitializationInfo initInfo, IList args) {
      return new InvalidRelationAccessor();
    }

    [RelationAccessorProvider("torneTec_EIF_Redirect")]
    public static IRelationAccessor Redirect(IInitializationInfo initInfo, IList args) {
      return new RedirectRelationAccessor((IRelationAccessor)args[1], (IRelationAccessor)args[2], (IRelationAccessor)args[3], (IRelationAccessor)args[4]);
    }

    [RelationAccessorProvider("torneTec_EIF_ConcatenateDispatch")]
    public static IRelationAccessor ConcatenateDispatch(IInitializationInfo initInfo, IList args) {
      return new ConcatenateDispatchRelationAccessor(args.Cast<object>().Skip(1).Cast<IRelationAccessor>().ToList());
    }

    [RelationAccessorProvider("torneTec_EIF_RelationChain")]
    public static IRelationAccessor RelationChain(IInitializationInfo initInfo, IList args) {
      return new RelationChainRelationAccessor((IRelationAccessor[])args[1]);
    }
  }
}
