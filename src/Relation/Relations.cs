/*
 * Registers providers for three relation names and builds the accessors behind them. The
 * configuration relation and the copy-to-original relation are each composed once from other named
 * relations through Redirect, ConcatenateDispatch and RelationChain accessors. Each is cached in a
 * static field and returned for every later request that has exactly one argument, whatever that
 * argument is; any other argument count throws NotSupportedException. The copy relation instead
 * gets a new ObjectCopy on every request. The copy-to-original relation is built on top of the
 * configuration relation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.EIF;
using torneTec.EIF.Tools;
using TorneTec.Hbc.Data;
using TorneTec.Hbc.Data.Helpers.Misc;
using TorneTec.Hbc.Data.Helpers.RelationAccessor;
using TorneTec.Hbc.Data.Management;

namespace torneTec.EIF.Datahandler.Configuration.Relation {
  [RelationAccessorAttribute("torneTec_EIF_Datahandler_Configuration_Object_Original")]
  [RelationAccessorAttribute("torneTec_EIF_Datahandler_Configuration_Object_Copy")]
  [RelationAccessorAttribute("torneTec_EIF_Datahandler_Configuration")]
  public class Relations {
    private static IRelationAccessor iRelCfgDefault;

    #region Relation for Datahandler.Configuration to Configuration.Status and ConfigurationEntities
    [RelationAccessorProviderAttribute("torneTec_EIF_Datahandler_Configuration")]
    public static IRelationAccessor CfgRelation(IInitializationInfo initInfo, IList args) {
      if (args.Count == 1) {
        if (iRelCfgDefault == null) {
          // The plain status and status-to-entity relations come from BaseAccess, while the
          // composed ones are requested from initInfo.Access.
          IRelationAccessor iRelCfg2Stat = initInfo.BaseAccess.DataAspect.GetRelationAccessor("torneTec_EIF_Cfg_StatusEntities", args[0]);
          IRelationAccessor iRelStat2CfgOrig = initInfo.BaseAccess.DataAspect.GetRelationAccessor("torneTec_EIF_Cfg_StatusTodSPACE_EIF_ConfigurationEntitiesOrigInverse");
          IRelationAccessor iRelStat2CfgCopy = initInfo.BaseAccess.DataAspect.GetRelationAccessor("torneTec_EIF_ConfigurationEntitiesTodSPACE_EIF_Cfg_Status");
          // ConcatenateDispatch is given both the original-side and the copy-side status
          // relations, so both kinds of entity can be reached from a status.
          IRelationAccessor iRelCfg2StatCfg = initInfo.Access.DataAspect.GetRelationAccessor("torneTec_EIF_ConcatenateDispatch", args[0], iRelStat2CfgOrig, iRelStat2CfgCopy);
          IRelationAccessor iRelInvalid = initInfo.Access.DataAspect.GetRelationAccessor("torneTec_EIF_Invalid");
          // The four relations after the container fill Redirect's slots in order:
          // configuration-to-status, the concatenated status-to-entity relation, then Invalid
          // twice.
          iRelCfgDefault = initInfo.Access.DataAspect.GetRelationAccessor("torneTec_EIF_Redirect", args[0], iRelCfg2Stat, iRelCfg2StatCfg, iRelInvalid, iRelInvalid);
        }
        return iRelCfgDefault;
      }
      else {
        throw new System.NotSupportedException();
      }
    }
    #endregion

    #region Relation for Datahandler.Configuration.Object to Configuration.Status.Orig
    private static IRelationAccessor iRelObjectCopy2ObjectOriginalDefault;

    [RelationAccessorProviderAttribute("torneTec_EIF_Datahandler_Configuration_Object_Original")]
    public static IRelationAccessor ObjectCopy2ObjectOriginalRelation(IInitializationInfo initInfo, IList args) {
      if (args.Count == 1) {
        if (iRelObjectCopy2ObjectOriginalDefault == null) {
          IRelationAccessor iRelInvalid = initInfo.Access.DataAspect.GetRelationAccessor("torneTec_EIF_Invalid");
          IRelationAccessor iRelCfg = initInfo.Access.DataAspect.GetRelationAccessor("torneTec_EIF_Datahandler_Configuration", args[0]);
          IRelationAccessor iRelStatToCfgEntOrig = initInfo.BaseAccess.DataAspect.GetRelationAccessor("torneTec_EIF_Cfg_StatusTodSPACE_EIF_ConfigurationEntitiesOrig");
          // The chain runs the configuration relation first and then the status-to-original-entity
          // relation, so a node is led through its status to the original entity.
          IRelationAccessor iRelCfg2StatToCfgEnt = initInfo.Access.DataAspect.GetRelationAccessor("torneTec_EIF_RelationChain", args[0], new IRelationAccessor[] { iRelCfg, iRelStatToCfgEntOrig });
          // Only Redirect's second slot holds a working relation here; the first, third and fourth
          // slots are Invalid.
          iRelObjectCopy2ObjectOriginalDefault = initInfo.Access.DataAspect.GetRelationAccessor("torneTec_EIF_Redirect", args[0], iRelInvalid, iRelCfg2StatToCfgEnt, iRelInvalid, iRelInvalid);
        }
        return iRelObjectCopy2ObjectOriginalDefault;
      }
      else {
        throw new System.NotSupportedException();
      }
    }
    #endregion

    #region Relation for Datahandler.Configuration.Object.Copy to Configuration.Status
    [RelationAccessorProviderAttribute("torneTec_EIF_Datahandler_Configuration_Object_Copy")]
    public static IRelationAccessor ObjectOriginal2ObjectCopyRelation(IInitializationInfo initInfo, IList args) {
      // No caching here: every request builds a fresh ObjectCopy, and its constructor's schema
      // check decides which argument shapes are accepted.
      return new ObjectCopy(args);
    }
    #endregion
  }
}
