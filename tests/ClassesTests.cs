namespace HAPI.Tests
{
  using System;
  using System.IO;
  using Xunit;

  /// <summary>
  /// Classes and instances (parsed with DefaultClassParseListener from files), domains unfolded
  /// from a class, class-table learning and adaptation, and time-sliced domains.
  /// </summary>
  public class ClassesTests
  {
    // Sub: input A, P(B | A) rows (0.9 0.1) and (0.4 0.6). Kept in Sub.net.
    const string SubNet = @"class Sub
{
  inputs = (A);
  node A { states = (""lo"" ""hi""); }
  node B { states = (""no"" ""yes""); }
  potential (A) { data = (0.5 0.5); }
  potential (B | A) { data = ((0.9 0.1) (0.4 0.6)); }
}
";
    // Main: P(X) = (0.2 0.8); I1's input A bound to X, I2's left unbound.
    const string MainNet = @"class Main
{
  node X { states = (""lo"" ""hi""); }
  instance I1 : Sub (A = X) {}
  instance I2 : Sub () {}
  potential (X) { data = (0.2 0.8); }
}
";
    // A two-state Markov chain: X0 is the temporal clone of X (prior (0.6 0.4)), P(X | X0) = T.
    const string ChainNet = @"class Chain
{
  node X { states = (""a"" ""b""); }
  node X0 { states = (""a"" ""b""); temporal = ""X""; }
  potential (X0) { data = (0.6 0.4); }
  potential (X | X0) { data = ((0.9 0.1) (0.3 0.7)); }
}
";
    // A time-sliced chain: M0 the temporal clone of M, O (three states) observed from M.
    const string HmmNet = @"class Chain
{
  node M { states = (""s0"" ""s1""); }
  node M0 { states = (""s0"" ""s1""); temporal = ""M""; }
  node O { states = (""o0"" ""o1"" ""o2""); }
  potential (M0) { data = (0.6 0.4); }
  potential (M | M0) { data = ((0.8 0.2) (0.35 0.65)); }
  potential (O | M) { data = ((0.7 0.2 0.1) (0.1 0.3 0.6)); }
}
";
    static readonly double[,] T = { { 0.9, 0.1 }, { 0.3, 0.7 } };

    static double[] Step(double[] p)
    {
      return new[] { p[0] * T[0, 0] + p[1] * T[1, 0], p[0] * T[0, 1] + p[1] * T[1, 1] };
    }

    // Writes main.net and Sub.net into a folder of their own and parses main.net from there.
    static void ParseMain(ClassCollection cc, string main)
    {
      string dir = Path.Combine(Path.GetTempPath(), "hapi-classes-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      File.WriteAllText(Path.Combine(dir, "main.net"), main);
      File.WriteAllText(Path.Combine(dir, "Sub.net"), SubNet);
      string old = Environment.CurrentDirectory;
      Environment.CurrentDirectory = dir;
      try { cc.ParseClasses("main.net", new DefaultClassParseListener()); }
      finally { Environment.CurrentDirectory = old; Directory.Delete(dir, true); }
    }

    static ClassCollection MainCollection()
    {
      var cc = new ClassCollection();
      ParseMain(cc, MainNet);
      return cc;
    }

    static Class ChainClass(string net = ChainNet)
    {
      var cc = new ClassCollection();
      cc.ParseClasses(net, new DefaultClassParseListener());
      return cc.GetClassByName("Chain");
    }

    static DiscreteNode N(Domain d, string name) { return (DiscreteNode)d.GetNodeByName(name); }

    [Fact]
    public void ParsedClassUnfoldsIntoDomainAndDeletes()
    {
      var cc = new ClassCollection();
      ParseMain(cc, MainNet);
      Class main = cc.GetClassByName("Main"), sub = cc.GetClassByName("Sub");
      Assert.NotNull(sub);
      Assert.Null(cc.GetClassByName("Other"));

      var d = new Domain(main);
      Assert.Null(d.GetNodeByName("I1.A"));  // bound: X takes its place
      d.Compile();
      N(d, "I1.B").SelectState(1);
      d.Propagate();
      double pe = 0.2 * 0.1 + 0.8 * 0.6;
      Assert.Equal(pe, d.GetNormalizationConstant(), 12);
      Assert.Equal(0.8 * 0.6 / pe, N(d, "X").GetBelief(1), 12);
      Assert.Equal(0.5, N(d, "I2.A").GetBelief(0), 12);  // unbound input keeps its table
      Assert.Equal(0.5 * 0.1 + 0.5 * 0.6, N(d, "I2.B").GetBelief(1), 12);
      d.Delete();

      sub.Delete();
      Assert.False(sub.IsAlive());
      Assert.Null(cc.GetClassByName("Sub"));
    }

    [Fact]
    public void LearnClassTablesPoolsTheCopies()
    {
      Class main = MainCollection().GetClassByName("Main");
      var d = new Domain(main);
      d.Compile();
      // cases over X, I1.B, I2.A, I2.B
      int[,] cases = { { 0, 0, 0, 0 }, { 1, 1, 1, 0 }, { 1, 1, 0, 1 }, { 1, 0, 1, 1 } };
      string[] names = { "X", "I1.B", "I2.A", "I2.B" };
      d.SetNumberOfCases(4);
      for (int c = 0; c < 4; c++)
        for (int j = 0; j < 4; j++) N(d, names[j]).SetCaseState((ulong)c, (ulong)cases[c, j]);
      d.LearnClassTables();
      d.Delete();

      // Sub.B pools (A, B) of I1 (A = X) and I2: A = lo: 2 no, 1 yes; A = hi: 2 no, 3 yes.
      var e = new Domain(main);
      e.Compile();
      Assert.Equal(0.75, N(e, "X").GetBelief(1), 12);
      Assert.Equal(0.5, N(e, "I2.A").GetBelief(1), 12);
      N(e, "I2.A").SelectState(0);
      e.Propagate();
      Assert.Equal(1.0 / 3, N(e, "I2.B").GetBelief(1), 12);
      N(e, "I2.A").SelectState(1);
      e.Propagate();
      Assert.Equal(3.0 / 5, N(e, "I2.B").GetBelief(1), 12);
    }

    [Fact]
    public void AdaptClassTablesByFractionalUpdateAndOnlineEM()
    {
      ClassCollection cc = MainCollection();
      Class main = cc.GetClassByName("Main");
      var d = new Domain(main);
      d.Compile();
      N(d, "X").SelectState(1);
      N(d, "I1.B").SelectState(1);
      d.Propagate();
      Table exp = ((DiscreteChanceNode)cc.GetClassByName("Sub").GetNodeByName("B")).GetExperienceTable();
      exp.SetData(new double[] { 10, 10 });

      // posterior family counts of B pooled over I1 (A = X = hi, B = yes) and I2 (prior):
      // A = lo: (0.45 0.05), A = hi: (0.2 0.3 + 1)
      d.AdaptClassTablesUsingFractionalUpdate();
      double[] e2 = exp.GetData();
      Assert.Equal(10.5, e2[0], 12);
      Assert.Equal(11.5, e2[1], 12);
      d.AdaptClassTablesUsingOnlineEM(0.5);  // X has no experience table: only online EM moves it
      d.Delete();

      var f = new Domain(main);
      f.Compile();
      Assert.Equal(0.5 * 0.8 + 0.5 * 1.0, N(f, "X").GetBelief(1), 12);
      N(f, "I2.A").SelectState(0);
      f.Propagate();
      Assert.Equal(0.1, N(f, "I2.B").GetBelief(1), 12);
      N(f, "I2.A").SelectState(1);
      f.Propagate();
      Assert.Equal(0.5 * (10 * 0.6 + 1.3) / 11.5 + 0.5 * 1.3 / 1.5, N(f, "I2.B").GetBelief(1), 12);
    }

    [Fact]
    public void TimeSlicedWindowMovesAndPredicts()
    {
      var d = new Domain(ChainClass(), 3);
      Assert.Null(d.GetNodeByName("T2.X0"));  // later slices' clones are the previous slice's X
      d.Compile();
      N(d, "T1.X").SelectState(1);
      N(d, "T2.X").SelectState(0);
      d.Propagate();
      Assert.Equal(0.9, N(d, "T3.X").GetBelief(0), 12);

      d.MoveDBNWindow(1);
      Assert.Equal(1UL, d.GetDBNWindowOffset());
      // slice 1 is the old slice 2 (its finding a moved along); its clone took the old T1.X belief (0 1)
      Assert.Equal(1.0, N(d, "T1.X0").GetBelief(1), 12);
      Assert.Equal(1.0, N(d, "T1.X").GetBelief(0), 12);
      Assert.Equal(0.0, N(d, "T1.X").GetEnteredFinding(1));
      Assert.Equal(1.0, N(d, "T2.X").GetEnteredFinding(1));
      double[] p = Step(Step(new[] { 1.0, 0.0 }));
      Assert.Equal(p[0], N(d, "T3.X").GetBelief(0), 12);

      d.ComputeDBNPredictions(2);
      for (ulong t = 0; t < 2; t++)
      {
        p = Step(p);
        Assert.Equal(p[0], N(d, "T3.X").GetPredictedBelief(0, t), 12);
        Assert.Equal(p[1], N(d, "T1.X").GetPredictedBelief(1, t), 12);
      }

      d.InitializeDBNWindow();
      Assert.Equal(0UL, d.GetDBNWindowOffset());
      Assert.Equal(0.6, N(d, "T1.X0").GetBelief(0), 12);
      Assert.Equal(Step(Step(Step(new[] { 0.6, 0.4 })))[0], N(d, "T3.X").GetBelief(0), 12);
    }

    [Fact]
    public void MovedWindowCountsEachFindingOnce()
    {
      var d = new Domain(ChainClass(HmmNet), 3);
      d.Compile();
      N(d, "T1.O").SelectState(0);
      N(d, "T2.O").SelectState(2);
      d.Propagate();
      d.MoveDBNWindow(1);  // the clone's prior is P(M1 | o0); o2 moves along to T1.O
      Assert.Equal(0.3502, N(d, "T1.M").GetBelief(0), 1e-4);
      Assert.Equal(0.8431, N(d, "T1.M0").GetBelief(0), 1e-4);
      Assert.Equal(0.5076, N(d, "T2.M").GetBelief(0), 1e-4);
      Assert.Equal(0.5784, N(d, "T3.M").GetBelief(0), 1e-4);
    }

    [Fact]
    public void FractionalClassUpdateFadesTheExperience()
    {
      Class cls = ChainClass(HmmNet);
      var m = (DiscreteChanceNode)cls.GetNodeByName("M");
      m.GetFadingTable().SetData(new double[] { 0.5, 0.5 });
      m.GetExperienceTable().SetData(new double[] { 0, 4 });
      var d = new Domain(cls, 1);
      d.Compile();
      N(d, "T1.M0").SelectState(1);
      N(d, "T1.O").SelectState(2);
      d.AdaptClassTablesUsingFractionalUpdate();
      Assert.Equal(3.0, m.GetExperienceTable().GetData()[1], 1e-4);  // 0.5 * 4 + 1
      var e = new Domain(cls);
      e.Compile();
      N(e, "M0").SelectState(1);
      e.Propagate();
      Assert.Equal(0.2608, N(e, "M").GetBelief(0), 1e-4);
    }

    [Fact]
    public void DomainOutlivesItsDeletedClass()
    {
      Class cls = ChainClass();
      var d = new Domain(cls, 2);
      d.Compile();
      d.SetNumberOfCases(1);
      cls.Delete();
      Assert.Throws<ExceptionUsage>(() => d.LearnClassTables());
      Assert.Throws<ExceptionUsage>(() => d.AdaptClassTablesUsingFractionalUpdate());
      Assert.Throws<ExceptionUsage>(() => d.AdaptClassTablesUsingOnlineEM(0.5));
      Assert.Throws<ExceptionUsage>(() => d.InitializeDBNWindow());
      N(d, "T1.X").SelectState(1);
      d.Propagate();
      Assert.Equal(0.3, N(d, "T2.X").GetBelief(0), 12);
    }

    [Fact]
    public void TimeSlicedTriangulationForBK()
    {
      var d = new Domain(ChainClass(), 2);
      d.SetIJTNodes(new NodeList { d.GetNodeByName("T1.X"), d.GetNodeByName("T2.X") });
      d.TriangulateDBN(Domain.TriangulationMethod.H_TM_FILL_IN_WEIGHT);
      Assert.True(d.IsTriangulated());
      Assert.False(d.IsTriangulatedForBK());
      d.TriangulateDBNForBK(Domain.TriangulationMethod.H_TM_CLIQUE_SIZE);
      Assert.True(d.IsTriangulatedForBK());
      d.Compile();
      d.Propagate();
      Assert.Equal(Step(Step(new[] { 0.6, 0.4 }))[1], N(d, "T2.X").GetBelief(1), 12);
    }

    [Fact]
    public void ErrorPaths()
    {
      // an instance of a class the collection lacks and no file holds
      var cc = new ClassCollection();
      Assert.ThrowsAny<ExceptionIxsazo>(() => ParseMain(cc, MainNet.Replace(": Sub ()", ": Missing ()")));
      Assert.Null(cc.GetClassByName("Main"));

      var d = new Domain(MainCollection().GetClassByName("Main"));
      d.Compile();
      Assert.Throws<ExceptionUsage>(() => d.MoveDBNWindow(1));
      Assert.Throws<ExceptionUsage>(() => d.GetDBNWindowOffset());
      Assert.Throws<ExceptionUsage>(() => d.SetIJTNodes(new NodeList { d.GetNodeByName("X") }));

      var t = new Domain(ChainClass(), 2);
      t.Compile();
      t.ComputeDBNPredictions(2);
      Assert.Throws<ExceptionUsage>(() => N(t, "T2.X").GetPredictedBelief(0, 2));
    }
  }
}
