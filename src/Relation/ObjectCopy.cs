using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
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
  /// <remarks>Represents the acces from the original configuration entity to the copy of a configuration entity (stored in the DataKernel).</remarks>
  public class ObjectCopy : DecoratorRelationAccessor {
    private Access access;
    private Access kernel;

    /// <summary>
    /// Index 0 takes only the container, 1 adds the clone generator, 2 adds parent and children
    /// accessors; the switch below maps each index to its InitMembers call.
    /// </summary>
    private System.Type[][] ArgumentSchema = new System.Type[][] { new System.Type[] { typeof(Container) }, new System.Type[] { typeof(Container), typeof(IGenerator<Data.IObjectBase>) }, new System.Type[] { typeof(Container), typeof(IGenerator<Data.IObjectBase>), typeof(IRelationAccessor), typeof(IRelationAccessor) } };

    private IGenerator<Data.IObjectBase> iGenClone = null;
    private IGenerator<Data.IObjectBase> iGenConfig = null;

    private IRelationAccessor iRelParent = null;
    private IRelationAccessor iRelChildren;

    private IRelationAccessor iRelCfg = null;

    private IRelationAccessor iRelStatusToCfgEnt = null;
    private IRelationAccessor iRelCfgEntToStatus = null;
    private IRelationAccessor iRelStatusToOrigCfgEnt = null;

    public ObjectCopy(IList args) {
      int i = ArgumentParser.CheckArgumentSchema(args, ArgumentSchema);

      switch (i) {
          // Get-Container
          //  Provides the logic to combine copies (clones) with the origin data by using an additional generator internally.
        case 0:
          InitMembers((Container)args[0], null, null, null);
          break;
          // Get-Container
          // Get-IGenerator 
          //  Provides the logic to combine copies (clones) with the origin data and create them by using the provided generator.
        case 1:
          InitMembers((Container)args[0], (TorneTec.Hbc.Data.IGenerator<TorneTec.Hbc.Data.IObjectBase>)args[1], null, null);
          break;
          // Get-Container
          // Get-IGenerator 
          // Get-RelationAccessor - Parent 
          // Get-RelationAccessor - Children
          //  Provides logic to combine copies (clones) with the origin data and create them by using the provided generator.
          //  Provides logic to combine the copies with the graph structure by using the specified R:*.Parents and R:*.Children relation accessors.
        case 2:
          InitMembers((Container)args[0], (TorneTec.Hbc.Data.IGenerator<TorneTec.Hbc.Data.IObjectBase>)args[1], (TorneTec.Hbc.Data.IRelationAccessor)args[2], (TorneTec.Hbc.Data.IRelationAccessor)args[3]);
          break;
        default:
          throw new System.NotSupportedException();
      }
    }



    private void InitMembers(Container Handle, IGenerator<Data.IObjectBase> iGenClone, IRelationAccessor iRelParent, IRelationAccessor iRelChildren) {
      kernel = Handle.Get<Access>("DataKernel");
      access = Handle.Get<Access>();

      // In the one- and two-argument forms the decorated accessor and iRelChildren are null.
      this.Decorated = iRelChildren;
      this.iRelChildren = iRelChildren;

      iRelCfg = access.DataAspect.GetRelationAccessor("torneTec_EIF_Datahandler_Configuration", Handle);
      this.iRelParent = iRelParent;

      // Resolved from the kernel access, unlike the status relations below, which come from the
      // handle's access.
      iRelStatusToCfgEnt = kernel.DataAspect.GetRelationAccessor("torneTec_EIF_ConfigurationEntitiesTodSPACE_EIF_Cfg_StatusInverse");
      iRelCfgEntToStatus = access.DataAspect.GetRelationAccessor("torneTec_EIF_ConfigurationEntitiesTodSPACE_EIF_Cfg_Status", Handle);
      iRelStatusToOrigCfgEnt = access.DataAspect.GetRelationAccessor("torneTec_EIF_Cfg_StatusTodSPACE_EIF_ConfigurationEntitiesOrig", Handle);

      this.iGenClone = iGenClone;
      iGenConfig = access.DataAspect.GetGenerator<Data.IObjectBase>("torneTec_EIF_Cfg_Status");
    }

    #region IForest<IObjectBase> Member

    /// <summary>
    /// IForest<IObjectBase>.TopNodes
    /// </summary>
    public override IEnumerable<Data.IObjectBase> TopNodes {
      get {
        // Top nodes come from the configuration relation, not from the decorated children
        // relation.
        return iRelCfg.TopNodes;
      }
    }

    #endregion

    /// <summary>
    /// IForest<IObjectBase>.Children(IObjectBase)
    /// </summary>
    public override IEnumerable<Data.IObjectBase> Children(Data.IObjectBase t) {
      // An existing status link for t means a copy was already made; return it instead of cloning
      // again, so each original gets at most one copy.
      Data.IObjectBase status = iRelCfg.Children(t).FirstOrDefault();
      if (status != null) {
        return iRelStatusToCfgEnt.Children(status);
      }
      else if (iGenClone != null) {
        // Clone original object, generate new configurations status.
        Data.IObjectBase clone = iGenClone.Generate(t);
        Data.IObjectBase cfgStatus = iGenConfig.Generate();

        // Links the status to the clone first, then the original to the status; both links must
        // exist before recursion so the lookup at the top of this method succeeds for t.
        iRelCfgEntToStatus.Add(cfgStatus, clone, null);
        iRelStatusToOrigCfgEnt.Add(t, cfgStatus, null);

        // Map clone to desired children only, if both relations le are specified 
        if (iRelParent != null && iRelChildren != null)
          foreach (var Node in iRelParent.Children(t)) {
            // Recursion gives the parent's copy, cloning the parent too if it had none; when
            // cloning is off or the parent is its own copy, the parent list stays unchanged.
            var Next = Children(Node).FirstOrDefault();
            if ((Next != null) && (Node != Next)) {
              var siblings = new System.Collections.Generic.List<Data.IObjectBase>(iRelChildren.Children(Node));
              // Assumes t is among the parent's children; if it is not, IndexOf yields -1 and
              // RemoveAt throws ArgumentOutOfRangeException.
              var n = siblings.IndexOf(t);
              siblings.RemoveAt(n);
              siblings.Insert(n, clone);
              // The parent's copy receives the full sibling list with the clone at t's old
              // position, e.g. [a, t, b] becomes [a, clone, b], so order is kept.
              iRelChildren.Add(siblings, Next, null);
            }
          }
        return new System.Collections.Generic.List<Data.IObjectBase> { clone };
      }
      else {
        // Without a clone generator an original with no copy yields an empty sequence rather than
        // null.
        return new System.Collections.Generic.List<Data.IObjectBase>();
      }
    }

    /// <summary>
    /// Child relation will be added as copy. Therefore add must fail at this point. Attention: overwritten method may be used, if 
    /// already provided with the copied objects. Only called by corresponding relation in process graph, with objects beeing copies
    /// per definition.
    /// </summary>
    public IResult Add(Data.IObjectBase obj, Data.IObjectBase parent, Data.IObjectBase follower) {
      // Handling modifications really is done by the data handler, that serves copies of the configuration itselve and
      // provides the new copies for future use afterwards.
      return Result.Error;
    }
    /// <summary>
    /// Child relation will be added as copy. Therefore add must fail at this point. Attention: overwritten method may be used, if 
    /// already provided with the copied objects. Only called by corresponding relation in process graph, with objects beeing copies
    /// per definition.
    /// </summary>
    public override IResult Add(IEnumerable<Data.IObjectBase> eN, Data.IObjectBase parent, Data.IObjectBase follower) {
      // Handling modifications really is done by the data handler, that serves copies of the configuration itselve and
      // provides the new copies for future use afterwards.      
      return Result.Error;
    }

    /// <summary>
    /// Child relation will be remove as copy. Therefore remove must fail at this point. Attention: overwritten method may be used, if 
    /// already provided with the copied objects. Only called by corresponding relation in process graph, with objects beeing copies
    /// per definition.
    /// </summary>
    public IResult Remove(Data.IObjectBase obj, Data.IObjectBase parent) {
      // Handling modifications really is done by the data handler, that serves copies of the configuration itselve and
      // provides the new copies for future use afterwards.       
      return Result.Error;
    }

    /// <summary>
    /// Child relation will be remove as copy. Therefore remove must fail at this point. Attention: overwritten method may be used, if 
    /// already provided with the copied objects. Only called by corresponding relation in process graph, with objects beeing copies
    /// per definition.
    /// </summary>
    public override IResult Remove(IEnumerable<Data.IObjectBase> eN, Data.IObjectBase parent) {
      // Handling modifications really is done by the data handler, that serves copies of the configuration itselve and
      // provides the new copies for future use afterwards.      
      return Result.Error;
    }
  }
}
