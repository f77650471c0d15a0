// Stands in for the data framework's data interfaces: objects, relations, generators and results.
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace TorneTec.Hbc.Data {
  public interface IObjectBase {
    string Name { get; set; }
  }

  public interface IResult {
  }

  public interface IRelationAccessor : IForest<IObjectBase> {
    IResult Add(IEnumerable<IObjectBase> eN, IObjectBase parent, IObjectBase follower);
    IResult Add(IObjectBase obj, IObjectBase parent, IObjectBase follower);
    IResult Remove(IEnumerable<IObjectBase> eN, IObjectBase parent);
  }

  public interface IGenerator<T> {
    /// <summary>
    /// Makes a new object.
    /// </summary>
    T Generate();
    /// <summary>
    /// Makes a new object that carries the data of the original, that is a copy.
    /// </summary>
    T Generate(T original);
  }
}

namespace TorneTec.Hbc.Data.Helpers.Misc {
  public class Result : IResult {
    public static readonly IResult Error = new Result();
    public static readonly IResult Success = new Result();
  }
}
