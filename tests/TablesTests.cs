/*
 * Tests the HAPI wrapper's marginal tables, CG moments, information measures, d-separation,
 * compile options, compression, approximation, clones, knowledge bases and numbered nodes. Each
 * fact parses a small network from text, compiles or triangulates it, enters evidence and compares
 * results with probabilities worked out by hand from the stated tables. Names and Sorted turn node
 * lists into letter strings, so node order and membership can be checked as text. Each fact ends
 * by deleting the domains it creates, and some also check whether tables and clones outlive their
 * domain.
 */
namespace HAPI.Tests
{
  using System;
  using System.IO;
  using System.Linq;
  using Xunit;

  /// <summary>
  /// Marginal tables, CG statistics, information measures, compile options, clones and knowledge bases.
  /// </summary>
  public class TablesTests
  {
    // A -> B, A -> C as in CoreTests: P(A) = (0.3 0.7), P(B | A) = (0.9 0.1)(0.2 0.8), P(C | A) = (0.5 0.5)(0.1 0.9).
    private const string Chain = CoreTests.ChainNet;

    // A -> B, A -> X, A -> Y with X | a0 ~ N(1, 4), X | a1 ~ N(5, 1), Y | a0 ~ N(0, 1), Y | a1 ~ N(2, 3).
    private const string CgNet = @"node A { states = (""a0"" ""a1""); }
node B { states = (""b0"" ""b1""); }
continuous node X { }
continuous node Y { }
potential (A) { data = (0.3 0.7); }
potential (B | A) { data = ((0.9 0.1) (0.2 0.8)); }
potential (X | A) { data = (normal (1, 4) normal (5, 1)); }
potential (Y | A) { data = (normal (0, 1) normal (2, 3)); }
";

    /// <summary>
    /// Parsing and list building are shared with CoreTests, so both classes build networks in the
    /// same way.
    /// </summary>
    private static Domain Parse(string net) { return CoreTests.Parse(net); }

    private static NodeList List(params Node[] nodes) { return CoreTests.List(nodes); }

    // The one-letter names of the nodes in l, in list order (wrappers are unique per native node).
    private static string Names(Domain d, NodeList l, string all = "ABCD")
    {
      // Each node is compared by reference with the node looked up for each letter of all in turn,
      // and the first matching letter is emitted. A node named by no letter makes First throw, so
      // the result also checks that the list holds only those nodes.
      return string.Concat(l.Select(n => all.First(x => d.GetNodeByName(x.ToString()) == n)));
    }

    /// <summary>
    /// Sorting the letters lets membership be compared whatever order the library returns nodes in.
    /// </summary>
    private static string Sorted(string s) { return string.Concat(s.OrderBy(x => x)); }

    [Fact]
    public void MarginalIsTheJointPosteriorAndWritesBack()
    {
      Domain d = Parse(Chain);
      DiscreteNode a = (DiscreteNode)d.GetNodeByName("A"), b = (DiscreteNode)d.GetNodeByName("B"), c = (DiscreteNode)d.GetNodeByName("C");
      d.Compile();
      c.SelectState(0);
      d.Propagate();
      // P(c0) = 0.15 + 0.07 = 0.22, the normaliser for every posterior below.
      double pe = 0.3 * 0.5 + 0.7 * 0.1;
      Table t = d.GetMarginal(List(b, a));
      Assert.Equal("BA", Names(d, t.GetNodes(), "ABC"));
      Assert.Equal(4ul, t.GetSize());
      // Each cell is P(a) P(b | a) P(c0 | a), e.g. (b0, a0) = 0.3 * 0.9 * 0.5 = 0.135 and (b1, a1)
      // = 0.7 * 0.8 * 0.1 = 0.056.
      double[] expect = { 0.135 / pe, 0.014 / pe, 0.015 / pe, 0.056 / pe };  // (b, a), a fastest
      double[] got = t.GetData();
      for (int i = 0; i < 4; i++) Assert.Equal(expect[i], got[i], 12);
      ulong[] cfg = { 1, 0 };
      // With A fastest, index = b * 2 + a, so (b1, a0) maps to 2, and index 3 maps back to (1, 1).
      Assert.Equal(2ul, t.GetIndex(ref cfg));
      t.GetConfiguration(ref cfg, 3);
      Assert.Equal(new ulong[] { 1, 1 }, cfg);

      // Reordering moves the data as well: with B now fastest, index 1 is (a0, b1) = 0.015 and
      // index 2 is (a1, b0) = 0.014.
      t.ReorderNodes(List(a, b));
      Assert.Equal("AB", Names(d, t.GetNodes(), "ABC"));
      Assert.Equal(0.015 / pe, t.GetDataItem(1), 12);
      Assert.Equal(0.014 / pe, t.GetDataItem(2), 12);

      t.SetData(new double[] { 1, 2, 3, 4 });
      Assert.Equal(new double[] { 1, 2, 3, 4 }, t.GetData());
      // Writes 7 and 8 into indices 2 and 3, giving (1 2 7 8); item 0 then becomes 5, so reading
      // three items from index 1 yields (2 7 8).
      t.SetData(new double[] { 7, 8 }, 2, 2);
      t.SetDataItem(0, 5);
      double[] part = new double[3];
      t.GetData(ref part, 1, 3);
      Assert.Equal(new double[] { 2, 7, 8 }, part);
      Assert.Equal(5.0, t.GetDataItem(0));
      t.SetAllDataItems(0.25);
      Assert.Equal(new double[] { 0.25, 0.25, 0.25, 0.25 }, t.GetData());
      Assert.Equal(0.15 / pe, a.GetBelief(0), 12);  // a marginal is a copy: beliefs stay

      // An explicitly deleted table reports not alive even though its domain still exists.
      t.Delete();
      Assert.False(t.IsAlive());
      d.Delete();
    }

    [Fact]
    public void TableBoundsChecksThrowUsage()
    {
      Domain d = Parse(Chain);
      d.Compile();
      Table t = d.GetMarginal(List(d.GetNodeByName("A"), d.GetNodeByName("B")));
      double[] two = new double[2];
      ulong[] cfg = { 0, 0 }, shortCfg = { 1 };
      // The marginal has 4 cells, so a range of length 2 starting at 3, a 3-element array, item 4
      // and configuration index 4 all fall outside it, and a one-element configuration is too
      // short for two nodes.
      Assert.Throws<ExceptionUsage>(() => t.GetData(ref two, 3, 2));
      Assert.Throws<ExceptionUsage>(() => t.SetData(two, 3, 2));
      Assert.Throws<ExceptionUsage>(() => t.SetData(new double[3]));
      Assert.Throws<ExceptionUsage>(() => t.GetDataItem(4));
      Assert.Throws<ExceptionUsage>(() => t.SetDataItem(4, 1));
      Assert.Throws<ExceptionUsage>(() => t.GetIndex(ref shortCfg));
      Assert.Throws<ExceptionUsage>(() => t.GetConfiguration(ref shortCfg, 0));
      Assert.Throws<ExceptionUsage>(() => t.GetConfiguration(ref cfg, 4));
      // Deleting the domain also ends the table taken from it.
      d.Delete();
      Assert.False(t.IsAlive());
    }

    [Fact]
    public void CgMarginalMomentsFromThePosterior()
    {
      Domain d = Parse(CgNet);
      DiscreteNode a = (DiscreteNode)d.GetNodeByName("A"), b = (DiscreteNode)d.GetNodeByName("B");
      ContinuousChanceNode x = (ContinuousChanceNode)d.GetNodeByName("X"), y = (ContinuousChanceNode)d.GetNodeByName("Y");
      d.Compile();
      b.SelectState(0);
      d.Propagate();
      double p0 = 0.27 / 0.41, p1 = 0.14 / 0.41;  // P(a | b0)

      // Row i is configuration a_i, so row 1 carries X's a1 mean 5 and row 0 its a0 variance 4. X
      // and Y each depend only on A, so their covariance within a row is 0.
      Table rows = d.GetMarginal(List(a, x, y));
      Assert.Equal(4ul, rows.GetCGSize());
      Assert.Equal(p0, rows.GetDataItem(0), 12);
      Assert.Equal(5.0, rows.GetMean(1, x), 12);
      Assert.Equal(4.0, rows.GetVariance(0, x), 12);
      Assert.Equal(3.0, rows.GetVariance(1, y), 12);
      Assert.Equal(0.0, rows.GetCovariance(1, x, y), 12);

      // Without A, the table holds one mixture row: mean p0 * 1 + p1 * 5, and variance E[X^2] -
      // mx^2 with E[X^2 | a0] = 4 + 1 = 5 and E[X^2 | a1] = 1 + 25 = 26. E[XY] = p1 * 5 * 2 = 10
      // p1.
      Table one = d.GetMarginal(List(x, y));
      double mx = p0 * 1 + p1 * 5, my = p1 * 2;
      Assert.Equal(mx, one.GetMean(0, x), 12);
      Assert.Equal(p0 * 5 + p1 * 26 - mx * mx, one.GetVariance(0, x), 12);
      Assert.Equal(p1 * 10 - mx * my, one.GetCovariance(0, x, y), 12);
      // The interval call throws on this table over both X and Y, while the table over X alone
      // below succeeds.
      Assert.Throws<ExceptionUsage>(() => one.ComputeProbabilityOfInterval(1, 5));

      // P(1 <= X <= 5) from the mixture, even on a table over X alone: a0 gives Phi(2) - 1/2, a1 Phi(4) - 1/2.
      double phi2 = 0.9772498680518208, phi4 = 0.9999683287581669;
      Table ox = d.GetMarginal(List(x));
      Assert.Equal(p0 * (phi2 - 0.5) + p1 * (phi4 - 0.5), ox.ComputeProbabilityOfInterval(1, 5), 9);
      d.Delete();
    }

    [Fact]
    public void IntervalProbabilityComesFromTheTable()
    {
      // X | a0 ~ N(1, 4), X | a1 ~ N(6, 0.25); P(a0 | b1) = 2/15.
      Domain d = Parse(@"node A { states = (""a0"" ""a1""); }
node B { states = (""b0"" ""b1""); }
continuous node X { }
potential (A) { data = (0.35 0.65); }
potential (B | A) { data = ((0.8 0.2) (0.3 0.7)); }
potential (X | A) { data = (normal (1, 4) normal (6, 0.25)); }
");
      DiscreteNode a = (DiscreteNode)d.GetNodeByName("A"), b = (DiscreteNode)d.GetNodeByName("B");
      d.Compile();
      b.SelectState(1);
      d.Propagate();
      // Both tables are taken while B = b1, where P(a0 | b1) = 0.07 / 0.525 = 2/15. The later
      // switch to b0 and the Uncompile leave their results unchanged.
      Table t = d.GetMarginal(List(d.GetNodeByName("X"))), ax = d.GetMarginal(List(a, d.GetNodeByName("X")));
      b.SelectState(0);
      d.Propagate();
      // 2/15 * 0.668712 + 13/15 * 0.022750 = 0.108878, where 0.022750 is the a1 component N(6,
      // 0.25) between 0 and 5, i.e. Phi(-2) less a negligible Phi(-12).
      Assert.Equal(0.108878, t.ComputeProbabilityOfInterval(0, 5), 6);
      d.Uncompile();
      Assert.Equal(0.108878, t.ComputeProbabilityOfInterval(0, 5), 6);
      Assert.Equal(0.108878, ax.ComputeProbabilityOfInterval(0, 5), 6);
      ax.SetData(new double[] { 1, 0 });  // a0 alone: Phi(2) - Phi(-0.5)
      Assert.Equal(0.668712, ax.ComputeProbabilityOfInterval(0, 5), 6);
      d.Delete();
    }

    [Fact]
    public void EntropyMutualInformationAndConflict()
    {
      Domain d = Parse(Chain);
      DiscreteNode a = (DiscreteNode)d.GetNodeByName("A"), b = (DiscreteNode)d.GetNodeByName("B"), c = (DiscreteNode)d.GetNodeByName("C");
      d.Compile();
      // Entropy uses natural logarithms, matching Math.Log.
      Assert.Equal(-(0.3 * Math.Log(0.3) + 0.7 * Math.Log(0.7)), a.GetEntropy(), 12);
      double[,] p = { { 0.27, 0.03 }, { 0.14, 0.56 } };  // P(a, b)
      double[] pa = { 0.3, 0.7 }, pb = { 0.41, 0.59 };
      // Mutual information sums P(a, b) log(P(a, b) / (P(a) P(b))) over the four cells; it is
      // symmetric, so both directions must agree.
      double mi = 0;
      for (int i = 0; i < 2; i++)
        for (int j = 0; j < 2; j++) mi += p[i, j] * Math.Log(p[i, j] / (pa[i] * pb[j]));
      Assert.Equal(mi, a.GetMutualInformation(b), 12);
      Assert.Equal(mi, b.GetMutualInformation(a), 12);
      // With no evidence, the conflict is the log of a ratio of 1, hence 0.
      Assert.Equal(0.0, d.GetConflict(), 12);

      // b0 and c1 pull A apart: P(b0) = 0.41, P(c1) = 0.78, P(b0, c1) = 0.135 + 0.126.
      b.SelectState(0);
      c.SelectState(1);
      d.Propagate();
      // log(0.3198 / 0.261) is about 0.203, positive because the findings are jointly less likely
      // than they would be if independent.
      Assert.Equal(Math.Log(0.41 * 0.78 / 0.261), d.GetConflict(), 12);
      d.Delete();
    }

    [Fact]
    public void DSeparationOnACollider()
    {
      Domain d = Parse(@"node A { states = (""y"" ""n""); }
node B { states = (""y"" ""n""); }
node C { states = (""y"" ""n""); }
node D { states = (""y"" ""n""); }
potential (C | A B) { }
potential (D | C) { }
");
      Node a = d.GetNodeByName("A"), b = d.GetNodeByName("B"), c = d.GetNodeByName("C"), dd = d.GetNodeByName("D");
      // A reaches C and D through its edge into C, and the result includes A itself. B stays
      // separated because neither the collider C nor its descendant D carries evidence.
      Assert.Equal("ACD", Sorted(Names(d, d.GetDConnectedNodes(List(a), List()))));
      Assert.Equal("B", Names(d, d.GetDSeparatedNodes(List(a), List())));
      // Hard evidence on C blocks the path from A to D but opens the collider, connecting B.
      Assert.Equal("AB", Sorted(Names(d, d.GetDConnectedNodes(List(a), List(c)))));
      Assert.Contains("D", Names(d, d.GetDSeparatedNodes(List(a), List(c))));
      // A soft finding on D opens the collider C but blocks nothing.
      Assert.Equal("ABCD", Sorted(Names(d, d.GetDConnectedNodes(List(a), List(), List(dd)))));
      // Accordingly, no node is d-separated from A.
      Assert.Empty(d.GetDSeparatedNodes(List(a), List(), List(dd)));
      d.Delete();
    }

    [Fact]
    public void CompileOptions()
    {
      Domain d = Parse(Chain);
      Node a = d.GetNodeByName("A"), b = d.GetNodeByName("B"), c = d.GetNodeByName("C");
      // Every method the enum lists must yield an elimination order over exactly A, B and C.
      foreach (Domain.TriangulationMethod m in Enum.GetValues(typeof(Domain.TriangulationMethod)))
      {
        d.Triangulate(m);
        Assert.True(d.IsTriangulated());
        NodeList order = d.GetEliminationOrder();
        Assert.Equal("ABC", Sorted(Names(d, order, "ABC")));
        Assert.NotSame(a, order[0]);  // the hub of B - A - C is never eliminated first
      }
      d.Triangulate(List(a, c, b));
      // An explicit order is kept exactly as given.
      Assert.Equal("ACB", Names(d, d.GetEliminationOrder(), "ABC"));
      d.SetInitialTriangulation(List(b, a, c));
      d.SetMaxSeparatorSize(3);
      d.SetMaxNumberOfSeparators(5);
      Assert.Equal(3ul, d.GetMaxSeparatorSize());
      Assert.Equal(5ul, d.GetMaxNumberOfSeparators());
      d.SetConcurrencyLevel(4);
      d.SetGrainSize(500);
      Assert.Equal(4ul, d.GetConcurrencyLevel());
      Assert.Equal(500ul, d.GetGrainSize());
      Assert.Throws<ExceptionUsage>(() => d.SetGrainSize(0));
      Assert.Throws<ExceptionUsage>(() => d.SetConcurrencyLevel(0));
      // Compress throws here, where the domain is triangulated but not yet compiled.
      Assert.Throws<ExceptionUsage>(() => d.Compress());
      d.Compile(Domain.TriangulationMethod.H_TM_FILL_IN_SIZE);
      Assert.True(d.IsCompiled());
      // The three nodes are connected, so compilation yields a single junction tree.
      Assert.Single(d.GetJunctionTrees());
      d.Delete();
    }

    [Fact]
    public void CompressAndApproximate()
    {
      // Joint over (A, B): 0.3, 0, 0.14, 0.56.
      Domain d = Parse(@"node A { states = (""a0"" ""a1""); }
node B { states = (""b0"" ""b1""); }
potential (A) { data = (0.3 0.7); }
potential (B | A) { data = ((1 0) (0.2 0.8)); }
");
      DiscreteNode a = (DiscreteNode)d.GetNodeByName("A"), b = (DiscreteNode)d.GetNodeByName("B");
      d.Compile();
      Assert.False(d.IsCompressed());
      // Three of the four cells are nonzero, and the returned ratio is 4 / 3.
      Assert.Equal(4.0 / 3.0, d.Compress(), 12);
      Assert.True(d.IsCompressed());
      // Before any approximation, the constant is 1.
      Assert.Equal(1.0, d.GetApproximationConstant());
      Assert.Throws<ExceptionUsage>(() => d.Approximate(0));
      // Dropping 0.14 stays within 0.2; adding 0.3 would not.
      Assert.Equal(0.86, d.Approximate(0.2), 12);
      Assert.Equal(0.86, d.GetApproximationConstant(), 12);
      Assert.Equal(0.3 / 0.86, a.GetBelief(0), 12);
      Assert.Equal(0.3 / 0.86, b.GetBelief(0), 12);
      d.Uncompile();
      d.Compile();  // a fresh joint: exact and uncompressed
      Assert.Equal(1.0, d.GetApproximationConstant());
      Assert.False(d.IsCompressed());
      d.Delete();
    }

    [Fact]
    public void ClonePropagatesItsOwnEvidence()
    {
      Domain d = Parse(Chain);
      DiscreteNode b = (DiscreteNode)d.GetNodeByName("B");
      d.Compile();
      b.SelectState(0);
      d.Propagate();
      Domain e = (Domain)d.Clone();
      DiscreteNode ea = (DiscreteNode)e.GetNodeByName("A"), eb = (DiscreteNode)e.GetNodeByName("B");
      Assert.NotSame(b, eb);
      Assert.True(e.IsCompiled());
      // The clone carries B's finding and the propagated state, so A's belief is P(a0 | b0) = 0.27
      // / 0.41 without propagating e.
      Assert.Equal(0.27 / 0.41, ea.GetBelief(0), 12);
      Assert.Equal(1.0, eb.GetEnteredFinding(0));
      Assert.Equal(0.0, eb.GetEnteredFinding(1));
      e.RetractFindings();
      ((DiscreteNode)e.GetNodeByName("C")).SelectState(1);
      e.Propagate();
      // In the clone, P(a0 | c1) = 0.3 * 0.5 / 0.78, while the original still shows its b0
      // posterior, so the two domains share no evidence.
      Assert.Equal(0.3 * 0.5 / 0.78, ea.GetBelief(0), 12);
      Assert.Equal(0.27 / 0.41, ((DiscreteNode)d.GetNodeByName("A")).GetBelief(0), 12);
      d.Delete();
      // Deleting the original leaves the clone alive.
      Assert.True(e.IsAlive());
      e.Delete();
    }

    [Fact]
    public void ApproximateBeyondTheMassKeepsTheMostProbable()
    {
      Domain d = Parse(Chain);
      d.Compile();
      // Epsilon 2 exceeds the whole mass of 1, yet the largest cell, 0.7 * 0.8 * 0.9 = 0.504, is
      // kept and every other cell is dropped.
      Assert.Equal(0.504, d.Approximate(2), 12);  // (a1, b1, c1) alone
      d.Propagate();
      // With one cell left, A and C are certain at a1 and c1.
      Assert.Equal(1.0, ((DiscreteNode)d.GetNodeByName("A")).GetBelief(1), 12);
      Assert.Equal(1.0, ((DiscreteNode)d.GetNodeByName("C")).GetBelief(1), 12);
      d.Delete();
    }

    [Fact]
    public void CloneKeepsApproximationCompressionAndTimeSlices()
    {
      Domain d = Parse(Chain);
      d.Compile();
      d.Compress();
      d.Approximate(0.1);
      // The clone must carry over both Compress and Approximate: it is compressed and matches the
      // original's approximated B belief.
      Domain e = (Domain)d.Clone();
      Assert.True(e.IsCompressed());
      Assert.NotEqual(0.41, ((DiscreteNode)d.GetNodeByName("B")).GetBelief(0), 6);  // exact P(b0)
      Assert.Equal(((DiscreteNode)d.GetNodeByName("B")).GetBelief(0), ((DiscreteNode)e.GetNodeByName("B")).GetBelief(0), 12);

      // X0 is the temporal clone of X: P(X0) = (0.6 0.4), P(X | X0) = (0.9 0.1)(0.3 0.7).
      var cc = new ClassCollection();
      cc.ParseClasses(@"class K { node X { states = (""a"" ""b""); } node X0 { states = (""a"" ""b""); temporal = ""X""; }
potential (X0) { data = (0.6 0.4); } potential (X | X0) { data = ((0.9 0.1) (0.3 0.7)); } }", new DefaultClassParseListener());
      // Two time slices; moving the window by one sets the offset the clone must keep.
      Domain t = new Domain(cc.GetClassByName("K"), 2);
      t.Compile();
      t.MoveDBNWindow(1);
      Domain u = (Domain)t.Clone();
      Assert.Equal(1UL, u.GetDBNWindowOffset());
      u.ComputeDBNPredictions(1);  // slice 2 of the moved window is time 3: P(a) = 0.73056
      // 0.73056 is (0.6 0.4) pushed four times through the transition, with P(a) going 0.66,
      // 0.696, 0.7176, 0.73056.
      Assert.Equal(0.73056, ((DiscreteNode)u.GetNodeByName("T2.X")).GetPredictedBelief(0, 0), 12);
      d.Delete(); e.Delete(); t.Delete(); u.Delete();
    }

    [Fact]
    public void KnowledgeBaseWithPassword()
    {
      // A GUID in the name gives each run its own file; the finally block removes it and deletes d
      // even when an assertion fails.
      string file = Path.Combine(Path.GetTempPath(), "hapi-tables-" + Guid.NewGuid() + ".hkb");
      Domain d = Parse(Chain);
      d.Compile();
      try
      {
        d.SaveAsKB(file, "secret");
        // Loading with the same password restores the compiled state, so B's belief 0.41 is
        // available without compiling.
        Domain k = new Domain(file, "secret");
        Assert.True(k.IsCompiled());
        Assert.Equal(0.41, ((DiscreteNode)k.GetNodeByName("B")).GetBelief(0), 12);
        k.Delete();
        // Loading with a wrong or absent password throws.
        Assert.Throws<ExceptionIxsazo>(() => new Domain(file, "wrong"));
        Assert.Throws<ExceptionIxsazo>(() => new Domain(file));
        // Saving again without a password overwrites the file, which then opens without one.
        d.SaveAsKB(file);
        Domain open = new Domain(file);
        Assert.NotNull(open.GetNodeByName("C"));
        open.Delete();
      }
      finally
      {
        File.Delete(file);
        d.Delete();
      }
    }

    [Fact]
    public void NumberedNodeValuesAndQuantiles()
    {
      Domain d = Parse(@"node N { states = (""1"" ""2"" ""5""); subtype = number; state_values = (1 2 5); }
potential (N) { data = (0.2 0.5 0.3); }
");
      NumberedDCNode n = (NumberedDCNode)d.GetNodeByName("N");
      Assert.Equal(5.0, n.GetStateValue(2));
      // After state 2's value becomes -10, lookup by value finds index 2, and 7, which no state
      // carries, throws.
      n.SetStateValue(2, -10);
      Assert.Equal(-10.0, n.GetStateValue(2));
      Assert.Equal(2, n.GetStateIndex(-10.0));
      Assert.Throws<ExceptionUsage>(() => n.GetStateIndex(7.0));
      d.Compile();
      // By value: -10 (0.3), 1 (0.2), 2 (0.5).
      Assert.Equal(-10.0, n.GetQuantile(0.3));
      Assert.Equal(1.0, n.GetQuantile(0.4));
      Assert.Equal(2.0, n.GetQuantile(0.9));
      d.Delete();
    }

    [Fact]
    public void GenerateTableLeavesTablesAsTheyAre()
    {
      Domain d = Parse(Chain + @"utility U { }
potential (U | A) { data = (10 4); }
");
      DiscreteNode c = (DiscreteNode)d.GetNodeByName("C");
      UtilityNode u = (UtilityNode)d.GetNodeByName("U");
      // Neither table changes under GenerateTable, so the results below use the parsed numbers:
      // 0.15 + 0.07 = 0.22 and 3 + 2.8 = 5.8.
      c.GenerateTable();
      u.GenerateTable();
      d.Compile();
      Assert.Equal(0.3 * 0.5 + 0.7 * 0.1, c.GetBelief(0), 12);
      Assert.Equal(0.3 * 10 + 0.7 * 4, u.GetExpectedUtility(), 12);
      d.Delete();
    }
  }
}
