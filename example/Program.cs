// The host's part: sets a data kernel up, loads the plug-in and uses its relations.
using System;
using System.Linq;
using System.Reflection;
using TorneTec.Hbc.Data;
using TorneTec.Hbc.Data.Management;

// ROOT and ITEM are both required. The children are the arguments between them, so exactly two
// arguments give a root with no children.
if (args.Length < 2) {
  Console.WriteLine("usage: dotnet run --project example -- ROOT [CHILD ...] ITEM");
  return 1;
}

// The first Access is the kernel that keeps the data, and the second shares it through the
// kernel's aspect. The container holds both, with the kernel under the name "DataKernel".
Access kernel = new Access();
Access access = new Access(kernel);
Container container = new Container();
container.Add(access);
container.Add(kernel, "DataKernel");
// Providers are registered in the kernel, so lookups through the access find them. This load must
// come before the lookups below, or those names would give plain stored relations.
kernel.DataAspect.Load(Assembly.Load("torneTec.EIF.Datahandler.Configuration"));

// The configuration: the root and its children in a stored tree relation.
IGenerator<IObjectBase> iGenCfg = access.DataAspect.GetGenerator<IObjectBase>("torneTec_EIF_Configuration");
IRelationAccessor iRelTree = access.DataAspect.GetRelationAccessor("torneTec_EIF_ConfigurationTree");
IObjectBase Make(string name) {
  IObjectBase obj = iGenCfg.Generate();
  obj.Name = name;
  return obj;
}
IObjectBase root = Make(args[0]);
// With the arguments r a b i, the children are a and b, added in that order at the end of r's
// children.
iRelTree.Add(args.Skip(1).Take(args.Length - 2).Select(Make).ToList(), root, null);

IRelationAccessor iRelObject = access.DataAspect.GetRelationAccessor("torneTec_EIF_Datahandler_Configuration_Object", container, iRelTree, iGenCfg);
IRelationAccessor iRelOriginal = access.DataAspect.GetRelationAccessor("torneTec_EIF_Datahandler_Configuration_Object_Original", container);
IRelationAccessor iRelCfg = access.DataAspect.GetRelationAccessor("torneTec_EIF_Datahandler_Configuration", container);
IRelationAccessor iRelCopy = access.DataAspect.GetRelationAccessor("torneTec_EIF_Datahandler_Configuration_Object_Copy", container);

Console.WriteLine("children of " + root + ":");
// First throws when a copy has no original or no status.
foreach (IObjectBase copy in iRelObject.Children(root))
  Console.WriteLine("  " + copy + ", original " + iRelOriginal.Children(copy).First() + ", status " + iRelCfg.Children(copy).First());
Console.WriteLine("statuses: " + iRelCfg.TopNodes.Count());

iRelObject.Add(new[] { Make(args[^1]) }, root, null);
IObjectBase rootCopy = iRelCopy.Children(root).First();
// The tree is read at the root's copy rather than at root, because the Object relation's add
// places the item there.
Console.WriteLine("children of " + rootCopy + " after the add: " + string.Join(", ", iRelTree.Children(rootCopy)));
return 0;
