// Stands in for the data framework's argument parser.
using System;
using System.Collections;

namespace torneTec.EIF.Tools {
  public static class ArgumentParser {
    /// <summary>
    /// The index of the first schema whose length and types the arguments match, else -1.
    /// </summary>
    public static int CheckArgumentSchema(IList args, Type[][] schema) {
      for (int i = 0; i < schema.Length; i++) {
        if (schema[i].Length != args.Count)
          continue;
        int j = 0;
        while (j < args.Count && schema[i][j].IsInstanceOfType(args[j]))
          j++;
        if (j == args.Count)
          return i;
      }
      return -1;
    }
  }
}
