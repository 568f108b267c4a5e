/*
 * Exercises case storage, case and data set files, and the learning algorithms, comparing what
 * HAPI learns with frequencies counted directly from the same generated cases. Data comes from a
 * small linear congruential generator whose seed is a static field. TwoCases and AddChain each
 * reset it before drawing, so every call yields the same cases whatever the test order. Learning
 * tests follow a fixed sequence: enter cases, Compile, call the learning method, Propagate, then
 * read beliefs or marginals through Cond. Files are written to the temp directory, one name per
 * test, and read back to check the exact text format.
 */
namespace HAPI.Tests
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using Xunit;

  /// <summary>
  /// Cases, data sets and learning, through HAPI as a user calls it.
  /// </summary>
  public class LearningTests
  {
    // A -> B with P(A) = (0.3 0.7), P(B | A) rows (0.9 0.1) and (0.2 0.8).
    const string TwoNet = @"net { }
node A { states = (""a0"" ""a1""); }
node B { states = (""b0"" ""b1""); }
potential (A) { data = (0.3 0.7); }
potential (B | A) { data = ((0.9 0.1) (0.2 0.8)); }
";
    // Three unconnected nodes for structure learning.
    const string ThreeNet = @"net { }
node A { states = (""a0"" ""a1""); }
node B { states = (""b0"" ""b1""); }
node C { states = (""c0"" ""c1""); }
potential (A) { data = (0.5 0.5); }
potential (B) { data = (0.5 0.5); }
potential (C) { data = (0.5 0.5); }
";

    static Domain Parse(string net) { return CoreTests.Parse(net); }
    /// <summary>
    /// Looks a node up by name and casts it, so a name that is not found yields null.
    /// </summary>
    static DiscreteChanceNode N(Domain d, string name) { return (DiscreteChanceNode)d.GetNodeByName(name); }
    static NodeList L(params Node[] nodes) { return CoreTests.List(nodes); }
    /// <summary>
    /// Each test passes its own suffix.
    /// </summary>
    static string Tmp(string name) { return Path.Combine(Path.GetTempPath(), "hapi-learn-" + name); }

    // A deterministic generator (LCG), so the 200 cases are the same on every run.
    static uint seed;
    /// <summary>
    /// Updates seed to seed * 1664525 + 1013904223 with uint wraparound (mod 2^32), then divides
    /// the top 24 bits by 2^24, giving a value in [0, 1).
    /// </summary>
    static double U() { seed = seed * 1664525u + 1013904223u; return (seed >> 8) / 16777216.0; }

    // 200 cases of TwoNet's tables; B is missing in every tenth case (-1).
    static int[][] TwoCases()
    {
      // Resets the shared seed, so this test and CsvTextAddsTheSameCases see identical cases.
      seed = 7;
      var cs = new int[200][];
      for (int i = 0; i < 200; i++) {
        // Two draws per case in fixed order: A is a0 below 0.3, then B is b0 below 0.9 under a0 or
        // below 0.2 under a1.
        int a = U() < 0.3 ? 0 : 1, b = U() < (a == 0 ? 0.9 : 0.2) ? 0 : 1;
        // Cases 0, 10, ..., 190 lose B, so 20 of the 200 cases lack it and 180 keep it.
        cs[i] = new[] { a, i % 10 == 0 ? -1 : b };
      }
      return cs;
    }

    // Cases of three nodes: B copies A with probability p, C copies B with probability q (chain), or C is independent (q < 0).
    static void AddChain(Domain d, double p, double q)
    {
      seed = 11;
      DiscreteChanceNode a = N(d, "A"), b = N(d, "B"), c = N(d, "C");
      for (int i = 0; i < 200; i++) {
        ulong k = d.NewCase();
        // The draw order is x, y, z with one U call each, so for a given p the A and B columns do
        // not depend on q.
        int x = U() < 0.5 ? 0 : 1, y = U() < p ? x : 1 - x, z = q < 0 ? (U() < 0.5 ? 0 : 1) : U() < q ? y : 1 - y;
        a.SetCaseState(k, (ulong)x); b.SetCaseState(k, (ulong)y); c.SetCaseState(k, (ulong)z);
      }
    }

    static double[] Cond(Domain d, Node x, Node y) // P(y | x) from the marginal, row-major over (x, y)
    {
      // m holds the joint of (x, y) in the order (x0 y0), (x0 y1), (x1 y0), (x1 y1); each pair is
      // divided by its row sum.
      double[] m = d.GetMarginal(L(x, y)).GetData();
      return new[] { m[0] / (m[0] + m[1]), m[1] / (m[0] + m[1]), m[2] / (m[2] + m[3]), m[3] / (m[2] + m[3]) };
    }

    [Fact]
    public void CasesAreStoredCountedAndEntered()
    {
      Domain d = Parse(TwoNet);
      DiscreteChanceNode a = N(d, "A"), b = N(d, "B");
      // The first new case gets index 0; SetNumberOfCases then extends the set to 3, and each case
      // count starts at 1.
      Assert.Equal(0UL, d.NewCase());
      d.SetNumberOfCases(3);
      Assert.Equal(3UL, d.GetNumberOfCases());
      a.SetCaseState(1, 1); b.SetCaseState(1, 0);
      Assert.True(a.CaseIsSet(1));
      Assert.Equal(1UL, a.GetCaseState(1));
      // After UnsetCase, case 1 holds only B = b0.
      a.UnsetCase(1);
      Assert.False(a.CaseIsSet(1));
      Assert.Equal(1.0, d.GetCaseCount(0));
      d.SetCaseCount(1, 2.5);
      Assert.Equal(2.5, d.GetCaseCount(1));
      d.Compile();
      a.SelectState(0);
      d.EnterCase(1); // retracts A's finding, selects b0
      d.Propagate();
      // A has no value in case 1, so its a0 selection is gone and its finding is back to 1, while
      // b0 makes B's finding for b1 zero; A's belief is P(a0 | b0) = 0.27 / 0.41.
      Assert.Equal(1.0, a.GetEnteredFinding(0));
      Assert.Equal(0.0, b.GetEnteredFinding(1));
      Assert.Equal(0.27 / (0.27 + 0.14), a.GetBelief(0), 12);
      d.Delete();
    }

    [Fact]
    public void CasesAndFindingsSaveAndParseBack()
    {
      Domain d = Parse(TwoNet);
      DiscreteChanceNode a = N(d, "A"), b = N(d, "B");
      b.SelectState(0);
      a.EnterFinding(0, 0.5);
      d.SaveCase(Tmp("case"));
      // A likelihood finding is written as its vector and a selected state by its label.
      Assert.Equal("A: (0.5 1)\nB: b0\n", File.ReadAllText(Tmp("case")));
      d.RetractFindings();
      // Parsing the file back after the retraction restores both findings.
      d.ParseCase(Tmp("case"), new CoreTests.Listener());
      Assert.Equal(0.5, a.GetEnteredFinding(0));
      Assert.Equal(0.0, b.GetEnteredFinding(1));

      d.SetNumberOfCases(3);
      a.SetCaseState(0, 0); a.SetCaseState(1, 1); b.SetCaseState(1, 0); b.SetCaseState(2, 1);
      d.SetCaseCount(1, 2.5);
      // A null case list means every case; true adds a count column headed "#", and "*" marks a
      // missing value, as for B in case 0.
      d.SaveCases(Tmp("cases"), L(a, b), null, true, ", ", "*");
      Assert.Equal("#, A, B\n1, a0, *\n2.5, a1, b0\n1, *, b1\n", File.ReadAllText(Tmp("cases")));
      // A case list picks and orders cases, here 2 then 0; without the count column only B is
      // written, and case 0 has no B, so it prints "?".
      d.SaveCases(Tmp("cases2"), L(b), new ulong[] { 2, 0 }, false, " ", "?");
      Assert.Equal("B\nb1\n?\n", File.ReadAllText(Tmp("cases2")));
      d.SetNumberOfCases(0);
      // Reading the file back restores the counts and states, and the "*" entries come back unset.
      d.ParseCases(Tmp("cases"), new CoreTests.Listener());
      Assert.Equal(3UL, d.GetNumberOfCases());
      Assert.Equal(2.5, d.GetCaseCount(1));
      Assert.Equal(new[] { true, true, false }, new ulong[] { 0, 1, 2 }.Select(c => a.CaseIsSet(c)));
      Assert.Equal(1UL, a.GetCaseState(1));
      Assert.Equal(1UL, b.GetCaseState(2));

      File.WriteAllText(Tmp("bad"), "A,B\na0,b0\na1,b0,b1\n");
      CoreTests.Listener l = new CoreTests.Listener();
      Assert.ThrowsAny<ExceptionIxsazo>(() => d.ParseCases(Tmp("bad"), l));
      Assert.Equal(new ulong[] { 3 }, l.Lines);
      Assert.Equal(3UL, d.GetNumberOfCases());
      d.Delete();
    }

    [Fact]
    public void DataSetEditsAndCsvRoundTrip()
    {
      DataSet ds = new DataSet();
      ds.SetUserData("mine");
      Assert.Equal("mine", ds.GetUserData());
      // NewColumn returns the index of the added column.
      Assert.Equal(0UL, ds.NewColumn("X"));
      Assert.Equal(1UL, ds.NewColumn("Y"));
      ds.NewColumn("Z");
      for (int r = 0; r < 3; r++) { ds.NewRow(); ds.SetDataItem((ulong)r, 0, "x" + r); ds.SetDataItem((ulong)r, 1, "y" + r); }
      // An item that was never set reads as null.
      Assert.Null(ds.GetDataItem(0, 2));
      ds.MoveColumn(0, 1);   // Y X Z
      ds.MoveRow(2, 0);      // rows 2 0 1
      // Deleting row 2 removes original row 1 and deleting column 2 removes Z, leaving columns Y,
      // X and original rows 2, 0.
      ds.DeleteRow(2);
      ds.DeleteColumn(2);
      ds.SetColumnName(0, "W");
      Assert.Equal("W", ds.GetColumnName(0));
      Assert.Equal(2UL, ds.GetNumberOfRows());
      Assert.Equal(2UL, ds.GetNumberOfColumns());
      Assert.Equal("W;X\ny2;x2\ny0;x0\n", ds.ToCSVString(';'));
      // A null item is written as an empty field and comes back as null.
      ds.SetDataItem(1, 1, null);
      ds.SaveAsCSV(Tmp("ds.csv"), ',');
      DataSet back = new DataSet(Tmp("ds.csv"), ',', new CoreTests.Listener());
      Assert.Equal("W,X\ny2,x2\ny0,\n", back.ToCSVString(','));
      Assert.Null(back.GetDataItem(1, 1));
      ds.Delete();
      Assert.False(ds.IsAlive());
      back.Delete();
    }

    [Fact]
    public void IemSplitsAColumnThatSeparatesTheClasses()
    {
      // Values 1 to 4 are all class a and 11 to 14 all class b, so a single cut separates the
      // classes.
      DataSet ds = new DataSet("v,class\n1,a\n12,b\n2,a\n3,a\n14,b\n4,a\n11,b\n13,b\n", ',', new CoreTests.Listener());
      // one cut halfway between 4 and 11, outer bounds the least and greatest value
      Assert.Equal(new[] { 1.0, 7.5, 14.0 }, ds.ComputeIEMIntervals(0, 1));
      ds.Delete();
    }

    [Fact]
    public void EmLearnsTablesWithMissingValuesAndScoresThem()
    {
      // Loads the same 200 cases as TwoCases, leaving B unset wherever it is -1.
      int[][] cs = TwoCases();
      Domain d = Parse(TwoNet);
      DiscreteChanceNode a = N(d, "A"), b = N(d, "B");
      foreach (int[] c in cs) {
        ulong k = d.NewCase();
        a.SetCaseState(k, (ulong)c[0]);
        if (c[1] >= 0) b.SetCaseState(k, (ulong)c[1]);
      }
      // Each setter is checked through its getter before learning starts.
      d.SetLogLikelihoodTolerance(1e-12);
      Assert.Equal(1e-12, d.GetLogLikelihoodTolerance());
      d.SetMaxNumberOfEMIterations(500);
      Assert.Equal(500UL, d.GetMaxNumberOfEMIterations());
      d.SetEMConcurrencyLevel(2);
      Assert.Equal(2UL, d.GetEMConcurrencyLevel());
      d.Compile();
      // Propagate follows LearnTables so beliefs and marginals show the learned tables.
      d.LearnTables();
      d.Propagate();

      // With B missing at random the maximum is the frequency of A over all cases and of B | A over the cases with B.
      double[] na = new double[2], nab = new double[4];
      // na counts A over all 200 cases; nab counts (A, B) at index 2 * a + b over the 180 cases
      // that have B.
      foreach (int[] c in cs) { na[c[0]]++; if (c[1] >= 0) nab[2 * c[0] + c[1]]++; }
      double[] pb = { nab[0] / (nab[0] + nab[1]), nab[1] / (nab[0] + nab[1]), nab[2] / (nab[2] + nab[3]), nab[3] / (nab[2] + nab[3]) };
      Assert.Equal(na[0] / 200, a.GetBelief(0), 9);
      double[] cond = Cond(d, a, b);
      for (int i = 0; i < 4; i++) Assert.Equal(pb[i], cond[i], 6);
      // Loose bounds: the learned values must also lie near the generating values 0.3, 0.9 and
      // 0.8.
      Assert.InRange(a.GetBelief(0), 0.2, 0.4);           // sampling error around the true tables
      Assert.InRange(cond[0], 0.8, 1.0);
      Assert.InRange(cond[3], 0.7, 0.9);

      double ll = 0;
      // Log-likelihood of the observed data at the maximum: A terms come from every case, B terms
      // only from cases that have B.
      for (int i = 0; i < 2; i++) ll += na[i] * Math.Log(na[i] / 200);
      for (int i = 0; i < 4; i++) ll += nab[i] * Math.Log(pb[i]);
      Assert.Equal(ll, d.GetLogLikelihood(), 6);
      Assert.Equal(ll - 3, d.GetAIC(), 6);                 // 3 free parameters; larger is better
      // BIC charges half of ln N for each parameter: 3 / 2 * ln 200.
      Assert.Equal(ll - 1.5 * Math.Log(200), d.GetBIC(), 6);
      d.Delete();
    }

    [Fact]
    public void CsvTextAddsTheSameCases()
    {
      int[][] cs = TwoCases();
      // The same cases as CSV text, with an empty field where B is missing.
      string csv = "A,B\n" + string.Concat(cs.Select(c => "a" + c[0] + "," + (c[1] < 0 ? "" : "b" + c[1]) + "\n"));
      DataSet ds = new DataSet(csv, ',', new CoreTests.Listener());
      Domain d = Parse(TwoNet);
      DiscreteChanceNode a = N(d, "A"), b = N(d, "B");
      d.AddCases(ds);
      Assert.Equal(200UL, d.GetNumberOfCases());
      // Offset 10 and count 2 append rows 10 and 11 as cases 200 and 201; row 10 is one of the
      // cases without B.
      d.AddCases(ds, 10, 2);
      Assert.Equal(202UL, d.GetNumberOfCases());
      Assert.Equal((ulong)cs[10][0], a.GetCaseState(200));
      Assert.False(b.CaseIsSet(200));
      Assert.Equal((ulong)cs[11][1], b.GetCaseState(201));
      for (int i = 0; i < 200; i++) Assert.Equal(cs[i][1] >= 0, b.CaseIsSet((ulong)i));
      ds.SetDataItem(0, 0, "a7");
      // "a7" is not a state of A, so adding row 0 is a usage error.
      Assert.Throws<ExceptionUsage>(() => d.AddCases(ds, 0, 1));
      ds.Delete();
      d.Delete();
    }

    [Fact]
    public void AdaptMovesATableTowardsTheEvidence()
    {
      Domain d = Parse(TwoNet);
      DiscreteChanceNode a = N(d, "A");
      Assert.False(a.HasExperienceTable());
      Table e = a.GetExperienceTable();
      // The experience table is created on first request with count 0; the fading table is
      // likewise created with factor 1.
      Assert.True(a.HasExperienceTable());
      Assert.Equal(new[] { 0.0 }, e.GetData());
      e.SetData(new[] { 10.0 });
      Table f = a.GetFadingTable();
      Assert.True(a.HasFadingTable());
      Assert.Equal(new[] { 1.0 }, f.GetData());
      f.SetData(new[] { 0.5 });
      d.Compile();
      N(d, "B").SelectState(1);
      d.Propagate();
      // pa0 = P(a0 | b1) = 0.3 * 0.1 / (0.03 + 0.7 * 0.8) = 0.03 / 0.59.
      double pa0 = 0.03 / (0.03 + 0.56);
      d.Adapt();
      // faded count 10 * 0.5 = 5, plus the posterior of A: P(a0) = (5 * 0.3 + pa0) / 6
      Assert.Equal(6.0, e.GetData()[0], 12);
      d.RetractFindings();
      d.Propagate();
      // After retraction, A's prior is the adapted one.
      Assert.Equal((5 * 0.3 + pa0) / 6, a.GetBelief(0), 12);
      d.Delete();
    }

    [Fact]
    public void StructureLearningFindsTheDependentPair()
    {
      Domain d = Parse(ThreeNet);
      AddChain(d, 0.9, -1);
      // The significance level round-trips; the cases make B copy A nine times in ten and C an
      // independent coin.
      d.SetSignificanceLevel(0.01);
      Assert.Equal(0.01, d.GetSignificanceLevel());
      d.LearnStructure();
      d.Compile();
      DiscreteChanceNode a = N(d, "A"), b = N(d, "B"), c = N(d, "C");
      // Only the dependent pair should be linked: A reaches B, while C is separated from both with
      // no evidence.
      Assert.Contains(b, d.GetDConnectedNodes(L(a), L()));
      NodeList sep = d.GetDSeparatedNodes(L(c), L());
      Assert.Contains(a, sep);
      Assert.Contains(b, sep);
      d.Delete();
    }

    [Fact]
    public void ChowLiuTreeFollowsAChain()
    {
      Domain d = Parse(ThreeNet);
      // A -> B -> C with copies at 0.85 each, so the learned tree should put B between A and C.
      AddChain(d, 0.85, 0.85);
      DiscreteChanceNode a = N(d, "A"), b = N(d, "B"), c = N(d, "C");
      d.LearnTreeStructure();
      d.Compile();
      // Given B, C is separated from A, yet with no evidence A still reaches C.
      Assert.Contains(c, d.GetDSeparatedNodes(L(a), L(b)));
      Assert.Contains(c, d.GetDConnectedNodes(L(a), L()));
      // With C passed in, the same separation of A and C given B must still hold.
      d.LearnTreeStructure(c);
      Assert.Contains(c, d.GetDSeparatedNodes(L(a), L(b)));
      // target C: a tree over A and B, C a parent of both, so A and B stay connected given C
      d.LearnTreeStructure(a, c);
      Assert.Contains(b, d.GetDConnectedNodes(L(a), L(c)));
      Assert.Contains(a, d.GetDConnectedNodes(L(c), L(b)));
      d.Delete();
    }

    [Fact]
    public void NaiveBayesStructureAndFineTuning()
    {
      Domain d = Parse(ThreeNet);
      AddChain(d, 0.85, 0.85);
      DiscreteChanceNode a = N(d, "A"), b = N(d, "B"), c = N(d, "C");
      d.LearnHNBStructure(a);
      d.Compile();
      // A is the class: B and C are independent given A, and B still depends on A.
      Assert.Contains(c, d.GetDSeparatedNodes(L(b), L(a)));
      Assert.Contains(b, d.GetDConnectedNodes(L(a), L()));
      // n0 counts a0 among the 200 cases; the learned P(a0) must equal its frequency.
      double n0 = Enumerable.Range(0, 200).Count(i => a.GetCaseState((ulong)i) == 0);
      Assert.Equal(n0 / 200, a.GetBelief(0), 12);   // tables from the counts

      // P(A) = (0.5 0.5), P(B | A) rows (0.8 0.2) and (0.3 0.7): the case A = a0, B = b1 is classified a1.
      Domain nb = Parse(TwoNet.Replace("0.3 0.7", "0.5 0.5").Replace("(0.9 0.1) (0.2 0.8)", "(0.8 0.2) (0.3 0.7)"));
      DiscreteChanceNode t = N(nb, "A"), x = N(nb, "B");
      nb.NewCase();
      t.SetCaseState(0, 0); x.SetCaseState(0, 1);
      nb.SetNBFineTuneLearningRate(0.5);
      Assert.Equal(0.5, nb.GetNBFineTuneLearningRate());
      nb.SetNBFineTuneIterationsLimit(1);
      Assert.Equal(1UL, nb.GetNBFineTuneIterationsLimit());
      // An iteration limit of 0 is rejected.
      Assert.Throws<ExceptionUsage>(() => nb.SetNBFineTuneIterationsLimit(0));
      nb.FineTuneNBTables(t);
      nb.Compile();
      double[] cond = Cond(nb, t, x);
      Assert.Equal(0.5 * 0.2 + 0.5, cond[1], 12);        // true class row moved halfway to b1
      Assert.Equal(0.35 / 0.65, cond[3], 12);            // predicted class row lost half of b1
      nb.Delete();
      d.Delete();
    }

    [Fact]
    public void EmWithToleranceZeroStopsOnCompleteData()
    {
      Domain d = Parse(TwoNet);
      DiscreteChanceNode a = N(d, "A"), b = N(d, "B");
      for (int i = 0; i < 20; i++) { // A = a0 in 5 cases (2 with b1), a1 in 15 (3 with b1)
        ulong k = d.NewCase();
        a.SetCaseState(k, i < 5 ? 0UL : 1UL); b.SetCaseState(k, i % 4 == 0 ? 1UL : 0UL);
      }
      // Tolerance 0 on complete data: LearnTables is expected to stop and give exact frequencies,
      // rounded to 12 digits before comparing.
      d.SetLogLikelihoodTolerance(0);
      d.Compile();
      d.LearnTables();
      d.Propagate();
      Assert.Equal(0.25, a.GetBelief(0), 12);
      Assert.Equal(new[] { 0.6, 0.4, 0.8, 0.2 }, Cond(d, a, b).Select(x => Math.Round(x, 12)));
      d.Delete();
    }

    [Fact]
    public void CasesOfDottedNamesParseBack()
    {
      var cc = new ClassCollection();
      cc.ParseClasses("class K { node X { states = (\"x0\" \"x1\"); } }", new DefaultClassParseListener());
      // The domain built from class K names its nodes T1.X and T2.X, and ParseCases must map those
      // dotted headers back onto them.
      Domain d = new Domain(cc.GetClassByName("K"), 2);
      DiscreteChanceNode x1 = N(d, "T1.X"), x2 = N(d, "T2.X");
      d.SetNumberOfCases(2);
      x1.SetCaseState(0, 1); x1.SetCaseState(1, 0); x2.SetCaseState(1, 1);
      d.SaveCases(Tmp("dots"), L(x1, x2), null, false, ",", "*");  // header T1.X,T2.X
      d.SetNumberOfCases(0);
      d.ParseCases(Tmp("dots"), new CoreTests.Listener());
      Assert.Equal(2UL, d.GetNumberOfCases());
      Assert.Equal(new ulong[] { 1, 0, 1 }, new[] { x1.GetCaseState(0), x1.GetCaseState(1), x2.GetCaseState(1) });
      // x2 was never set in case 0, so it comes back unset.
      Assert.False(x2.CaseIsSet(0));
      d.Delete();
    }

    [Fact]
    public void StructureLearningOrientsACollider()
    {
      Domain d = Parse(ThreeNet);
      DiscreteChanceNode a = N(d, "A"), b = N(d, "B"), c = N(d, "C");
      int[] b1 = { 2, 10, 10, 18 };  // cases with b1 of the 20 in each (A, C) cell
      for (int i = 0; i < 80; i++) {
        ulong k = d.NewCase();
        // A is i / 40 and C alternates every 20 cases, so A and C are independent with 20 cases
        // per cell; P(b1) per cell is 0.1, 0.5, 0.5, 0.9.
        a.SetCaseState(k, (ulong)(i / 40)); c.SetCaseState(k, (ulong)(i / 20 % 2)); b.SetCaseState(k, i % 20 < b1[i / 20] ? 1UL : 0UL);
      }
      d.LearnStructure();
      d.Compile();
      // These are the marks of a collider A -> B <- C: A and C are separated with no evidence yet
      // connected given B.
      Assert.Contains(c, d.GetDSeparatedNodes(L(a), L()));
      Assert.Contains(c, d.GetDConnectedNodes(L(a), L(b)));
      d.Delete();
    }

    [Fact]
    public void AdaptUsesEvidenceEnteredSinceThePropagation()
    {
      Domain d = Parse(TwoNet.Replace("0.3 0.7", "0.4 0.6").Replace("(0.9 0.1) (0.2 0.8)", "(0.8 0.2) (0.3 0.7)"));
      DiscreteChanceNode a = N(d, "A");
      a.GetExperienceTable().SetData(new[] { 4.0 });
      d.Compile();
      // Propagation happens before B is selected, so Adapt has to use the finding entered
      // afterwards.
      d.Propagate();
      N(d, "B").SelectState(1);
      d.Adapt();
      // P(a0 | b1) = 0.08 / 0.5 = 0.16: P(a0) = (4 * 0.4 + 0.16) / 5
      Assert.Equal(5.0, a.GetExperienceTable().GetData()[0], 12);
      d.RetractFindings();
      d.Propagate();
      // (4 * 0.4 + 0.16) / 5 = 1.76 / 5 = 0.352.
      Assert.Equal(0.352, a.GetBelief(0), 12);
      d.Delete();
    }

    [Fact]
    public void ErrorPaths()
    {
      Domain d = Parse(TwoNet);
      DiscreteChanceNode a = N(d, "A");
      d.NewCase();
      // Case 0 exists but A has no state in it, so reading one is a usage error; LearnTables on
      // this uncompiled domain throws as well.
      Assert.Throws<ExceptionUsage>(() => a.GetCaseState(0));
      Assert.Throws<ExceptionUsage>(() => d.LearnTables());
      d.Delete();

      DataSet ds = new DataSet("A,B\na0,b0\n", ',', new CoreTests.Listener());
      Assert.Equal("b0", ds.GetDataItem(0, 1));
      // Only row 0 exists, so row 1 is out of range.
      Assert.Throws<ExceptionUsage>(() => ds.GetDataItem(1, 0));
      ds.Delete();

      CoreTests.Listener l = new CoreTests.Listener();
      Assert.ThrowsAny<ExceptionIxsazo>(() => new DataSet("A,B\na0,b0\na1,b1,c1\n", ',', l));
      Assert.Equal(new ulong[] { 3 }, l.Lines);
    }
  }
}
