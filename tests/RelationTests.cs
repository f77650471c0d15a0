/*
 * Tests the configuration relations that the loaded plug-in serves, resolving each one by name
 * through a single data kernel. The static constructor builds that kernel, its access and the
 * container, and every test then makes fresh objects with the shared generator. Tests that need a
 * tree store it under a name of their own, so their links never meet another test's links in the
 * kernel's forests. The checks cover where the status, original and copy relations lead; how a
 * copy is put into a tree; which argument lists are refused; and that edits return Result.Error.
 */
using System;
using System.Linq;
using torneTec.EIF.Datahandler.Configuration.Relation;
using TorneTec.Hbc.Data;
using TorneTec.Hbc.Data.Helpers.Misc;
using TorneTec.Hbc.Data.Management;
using Xunit;

namespace torneTec.EIF.Datahandler.Configuration.Tests {
  /// <summary>
  /// The relations as the framework resolves them by name. Relations keeps its first accessors in
  /// static fields, so all tests share one data kernel.
  /// </summary>
  public class RelationTests {
    private static Access access;
    private static Container container = new Container();
    private static IGenerator<IObjectBase> iGenCfg;

    /// <summary>
    /// This runs once before any test. The kernel's own constructor has already registered the
    /// framework's providers, and this Load adds the plug-in's providers to the same kernel
    /// registry.
    /// </summary>
    static RelationTests() {
      Access kernel = new Access();
      access = new Access(kernel);
      // Container keys its items by type and name. Both items are Access, so the kernel differs
      // from the access only by the name "DataKernel".
      container.Add(access);
      container.Add(kernel, "DataKernel");
      kernel.DataAspect.Load(typeof(Relations).Assembly);
      iGenCfg = access.DataAspect.GetGenerator<IObjectBase>("torneTec_EIF_Configuration");
    }

    /// <summary>
    /// The lookup goes through the access, but forests and entities live in the kernel, so a stored
    /// relation name means the same data in every test.
    /// </summary>
    private static IRelationAccessor Relation(string name, params object[] args) {
      return access.DataAspect.GetRelationAccessor(name, args);
    }

    private static IObjectBase Make(string name) {
      IObjectBase obj = iGenCfg.Generate();
      obj.Name = name;
      return obj;
    }

    // A tree of its own for each test: the parent with its children.
    private static IRelationAccessor Tree(string name, IObjectBase parent, params IObjectBase[] children) {
      // An unregistered name falls through to a stored relation. A null follower appends each
      // child at the end in the given order, and a child already present is skipped.
      IRelationAccessor iRelTree = Relation(name);
      iRelTree.Add(children, parent, null);
      return iRelTree;
    }

    [Fact]
    public void ConfigurationLeadsFromOriginalAndCopyToTheirStatus() {
      IObjectBase original = Make("o");
      // Single fails unless the copy relation gives exactly one copy for the original.
      IObjectBase copy = Relation("torneTec_EIF_Datahandler_Configuration_Object_Copy", container, iGenCfg).Children(original).Single();
      IRelationAccessor iRelCfg = Relation("torneTec_EIF_Datahandler_Configuration", container);

      IObjectBase status = iRelCfg.Children(original).Single();
      // The status reached from the copy is the very object reached from the original.
      Assert.Equal(new[] { status }, iRelCfg.Children(copy));
      Assert.Contains(status, iRelCfg.TopNodes);
    }

    [Fact]
    public void OriginalLeadsFromCopyAndOriginalToTheOriginal() {
      IObjectBase original = Make("o");
      IObjectBase copy = Relation("torneTec_EIF_Datahandler_Configuration_Object_Copy", container, iGenCfg).Children(original).Single();
      IRelationAccessor iRelOriginal = Relation("torneTec_EIF_Datahandler_Configuration_Object_Original", container);

      Assert.Equal(new[] { original }, iRelOriginal.Children(copy));
      Assert.Equal(new[] { original }, iRelOriginal.Children(original));
      // The original relation lists no top nodes.
      Assert.Empty(iRelOriginal.TopNodes);
    }

    [Fact]
    public void CopyIsClonedOnceAndLeadsToItself() {
      IObjectBase original = Make("o");
      IRelationAccessor iRelCopy = Relation("torneTec_EIF_Datahandler_Configuration_Object_Copy", container, iGenCfg);

      IObjectBase copy = iRelCopy.Children(original).Single();
      Assert.NotSame(original, copy);
      Assert.Equal("o", copy.Name);
      // A second lookup returns the same copy, and the copy of a copy is the copy itself.
      Assert.Same(copy, iRelCopy.Children(original).Single());
      Assert.Same(copy, iRelCopy.Children(copy).Single());
    }

    [Fact]
    public void CopyTakesTheOriginalsPlaceUnderTheParentsCopy() {
      IObjectBase p = Make("p"), a = Make("a"), t = Make("t"), b = Make("b");
      IRelationAccessor iRelTree = Tree("CopyTree", p, a, t, b);
      // The inverse relation reads the tree from child to parent, through the "Inverse" suffix.
      // Example: with p over a, t and b, copying t gives a copy of p whose children are a, the
      // clone and b, in that order.
      IRelationAccessor iRelCopy = Relation("torneTec_EIF_Datahandler_Configuration_Object_Copy", container, iGenCfg, Relation("CopyTreeInverse"), iRelTree);

      IObjectBase clone = iRelCopy.Children(t).Single();
      IObjectBase pCopy = iRelCopy.Children(p).Single();
      Assert.NotSame(p, pCopy);
      Assert.Equal(new[] { a, clone, b }, iRelTree.Children(pCopy));
    }

    [Fact]
    public void ObjectServesCopiesOfTheOriginalsChildrenAndAddsUnderTheParentsCopy() {
      IObjectBase root = Make("root"), x = Make("x"), y = Make("y");
      IRelationAccessor iRelTree = Tree("ObjectTree", root, x, y);
      IRelationAccessor iRelObject = Relation("torneTec_EIF_Datahandler_Configuration_Object", container, iRelTree, iGenCfg);
      IRelationAccessor iRelOriginal = Relation("torneTec_EIF_Datahandler_Configuration_Object_Original", container);
      IRelationAccessor iRelCopy = Relation("torneTec_EIF_Datahandler_Configuration_Object_Copy", container, iGenCfg);

      // The children come back as copies of x and y in tree order, and each copy leads back to its
      // original.
      IObjectBase[] copies = iRelObject.Children(root).ToArray();
      Assert.Equal(new[] { iRelCopy.Children(x).Single(), iRelCopy.Children(y).Single() }, copies);
      Assert.Equal(new[] { x, y }, copies.Select(c => iRelOriginal.Children(c).Single()));
      IObjectBase rootCopy = iRelCopy.Children(root).Single();
      Assert.Equal(copies, iRelObject.Children(rootCopy));

      IObjectBase item = Make("item");
      // Add returns Result.Success, but the item's copy lands under root's copy in the tree, not
      // under root.
      Assert.Same(Result.Success, iRelObject.Add(new[] { item }, root, null));
      Assert.Equal(new[] { iRelCopy.Children(item).Single() }, iRelTree.Children(rootCopy));
    }

    [Fact]
    public void WrongArgumentListsAreNotSupported() {
      // Four lists are each refused with NotSupportedException: no arguments at all, original with
      // a generator, copy with a tree but no inverse, and object without a generator.
      IRelationAccessor iRelTree = Relation("WrongTree");
      Assert.Throws<NotSupportedException>(() => Relation("torneTec_EIF_Datahandler_Configuration"));
      Assert.Throws<NotSupportedException>(() => Relation("torneTec_EIF_Datahandler_Configuration_Object_Original", container, iGenCfg));
      Assert.Throws<NotSupportedException>(() => Relation("torneTec_EIF_Datahandler_Configuration_Object_Copy", container, iGenCfg, iRelTree));
      Assert.Throws<NotSupportedException>(() => Relation("torneTec_EIF_Datahandler_Configuration_Object", container, iRelTree));
    }

    [Fact]
    public void EditsAreRefused() {
      IObjectBase parent = Make("p"), item = Make("i");
      IObjectBase[] items = { item };
      // All three relations are built with only the container. The single-item Add is checked on
      // its own because it is a separate interface member.
      foreach (string name in new[] { "torneTec_EIF_Datahandler_Configuration", "torneTec_EIF_Datahandler_Configuration_Object_Original", "torneTec_EIF_Datahandler_Configuration_Object_Copy" }) {
        IRelationAccessor iRel = Relation(name, container);
        Assert.Same(Result.Error, iRel.Add(items, parent, null));
        Assert.Same(Result.Error, iRel.Add(item, parent, null));
        Assert.Same(Result.Error, iRel.Remove(items, parent));
      }
    }

    [Fact]
    public void NoCopyWithoutGenerator() {
      // Built with only the container, the copy relation gives no copy of a fresh object.
      Assert.Empty(Relation("torneTec_EIF_Datahandler_Configuration_Object_Copy", container).Children(Make("o")));
    }
  }
}
