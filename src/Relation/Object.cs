/*
 * Decorates a base relation so that callers see configuration copies in place of the original
 * configuration entities. Children first maps the requested node to its original through the
 * original relation, then reads the base children of that original. It replaces each child with
 * its copy wherever the copy relation yields one. Add maps the parent and every added object to
 * their copies before passing them to the decorated relation. Construction accepts only one
 * argument shape (container, base relation, clone generator), and the provider attribute ties the
 * class to its relation name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.EIF;
using torneTec.EIF.Tools;
using TorneTec.Hbc.Data;
using TorneTec.Hbc.Data.Helpers.Misc;
using TorneTec.Hbc.Data.Helpers.RelationAccessor;
using TorneTec.Hbc.Data.Management;
using Data = TorneTec.Hbc.Data;

namespace torneTec.EIF.Datahandler.Configuration.Relation {
  /// <summary>
  /// Implements the relation for datahandler configuration objects.
  /// </summary>
  /// <remarks>Represents the acces from the copy of a configuration entity (stored in the DataKernel) the to the original configuration entity.</remarks>
  [RelationAccessorAttribute("torneTec_EIF_Datahandler_Configuration_Object")]
  public class Object : DecoratorRelationAccessor {
    private Access access;
    private Access kernel;
    private static System.Type[][] ArgumentSchema = new System.Type[][] { new System.Type[] { typeof(Container), typeof(IRelationAccessor), typeof(IGenerator<IObjectBase>) } };

    private IGenerator<Data.IObjectBase> iGenClone = null;
    private IGenerator<Data.IObjectBase> iGenConfig = null;

    private IRelationAccessor iRelCfg = null;
    private IRelationAccessor iRelObjOriginal = null;
    private IRelationAccessor iRelObjCopy = null;


    [RelationAccessorProviderAttribute("torneTec_EIF_Datahandler_Configuration_Object")]
    public static IRelationAccessor Provider(IInitializationInfo initInfo, IList args) {
      return new Object(initInfo, args);
    }

    public Object(IInitializationInfo initInfo, IList args) {
      // CheckArgumentSchema compares args against the single schema (Container, IRelationAccessor,
      // IGenerator); any result other than 0 ends in NotSupportedException.
      int i = ArgumentParser.CheckArgumentSchema(args, ArgumentSchema);

      if (i == 0)
        InitMembers((Container)args[0], (Data.IRelationAccessor)args[1], (Data.IGenerator<Data.IObjectBase>)args[2]);
      else
      {
        throw new System.NotSupportedException();
      }
    }


    private void InitMembers(Container Handle, IRelationAccessor iRelBase, IGenerator<Data.IObjectBase> iGenClone) {
      access = Handle.Get<Access>();
      // Two Access instances come from the same container: the default one, used for all lookups
      // below, and the one registered as "DataKernel".
      kernel = Handle.Get<Access>("DataKernel");

      this.Decorated = iRelBase;

      iRelCfg = access.DataAspect.GetRelationAccessor("torneTec_EIF_Datahandler_Configuration", Handle);

      iRelObjOriginal = access.DataAspect.GetRelationAccessor("torneTec_EIF_Datahandler_Configuration_Object_Original", Handle);
      // Of the three relations, only the copy relation receives the clone generator as well as the
      // container.
      iRelObjCopy = access.DataAspect.GetRelationAccessor("torneTec_EIF_Datahandler_Configuration_Object_Copy", Handle, iGenClone);
      this.iGenClone = iGenClone;
      iGenConfig = access.DataAspect.GetGenerator<Data.IObjectBase>("torneTec_EIF_Cfg_Status");
    }

    /// <summary>
    /// Gets the children of the specified node
    /// </summary>    
    public override IEnumerable<Data.IObjectBase> Children(Data.IObjectBase t) {

      // Get the original of the requested node
      t = iRelObjOriginal.Children(t).FirstOrDefault() ?? t;

      // Get children for requested node
      var l = new System.Collections.Generic.List<Data.IObjectBase>(base.Children(t));
      // The count is read before the loop, and RemoveAt followed by Insert keeps both the length
      // and the positions, so order survives. For example, children [a, b, c] where only b has a
      // copy b' become [a, b', c].
      int i = l.Count;
      for (int j = 0; j < i; j++) {
        Data.IObjectBase copy = iRelObjCopy.Children(l[j]).FirstOrDefault();
        if (copy != null) {
          l.RemoveAt(j);
          l.Insert(j, copy);
        }
      }
      return l;
    }

    /// <summary>
    /// TorneTec.Hbc.Data.IRelationAccessor.Add(IEnumerable<TorneTec.Hbc.Data.IObjectBase>, TorneTec.Hbc.Data.IObjectBase, TorneTec.Hbc.Data.IObjectBase)
    /// </summary>
    public override Data.IResult Add(IEnumerable<Data.IObjectBase> eN, Data.IObjectBase parent, Data.IObjectBase follower) {
      // The parent itself is swapped for its first copy; if it has none, the call returns
      // Result.Error and nothing is added.
      parent = iRelObjCopy.Children(parent).FirstOrDefault();
      if (parent == null) {
        return Result.Error;
      }
      else {
        var copies = new System.Collections.Generic.List<Data.IObjectBase>();
        foreach (Data.IObjectBase item in eN) {
          // Each item contributes all of its copies, possibly none, so an item without a copy
          // drops out of the added list, while follower is passed on unmapped.
          copies.AddRange(iRelObjCopy.Children(item));
        }
        return base.Add(copies, parent, follower);
      }
    }
  }
}
