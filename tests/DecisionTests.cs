/*
 * Checks the decision and analysis features against numbers worked out by hand or by brute force.
 * These cover expected utilities, variances and policies in influence diagrams, plus MAP
 * configurations, sensitivity constants, explanation scores, simulation and seeded random
 * deviates. Chain(p) sets the P(b0 | a0) entry of the A -> B, A -> C net, so constants computed
 * once can be checked against fresh domains parsed with other values of p. It replaces "1-P"
 * before "P" so the complement becomes a single number, and round-trip invariant formatting keeps
 * a dot as the decimal separator under any culture. Every test parses its own Domain through
 * CoreTests.Parse.
 */
namespace HAPI.Tests
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using Xunit;

  /// <summary>
  /// Influence diagrams, MAP configurations, sensitivity, explanations, simulation, random numbers.
  /// </summary>
  public class DecisionTests
  {
    // W market (good .6, bad .4); F forecast: P(up | good) = .9, P(up | bad) = .2; Z unrelated coin.
    // Invest (no, yes) sees F and Z; U(no, .) = 0, U(yes, good) = 100, U(yes, bad) = -200.
    const string InvestNet = @"net { }
node W { states = (""good"" ""bad""); }
node F { states = (""up"" ""down""); }
node Z { states = (""z0"" ""z1""); }
decision Invest { states = (""no"" ""yes""); }
utility U { }
potential (W) { data = (0.6 0.4); }
potential (F | W) { data = ((0.9 0.1) (0.2 0.8)); }
potential (Z) { data = (0.5 0.5); }
potential (Invest | F Z) { }
potential (U | Invest W) { data = ((0 0) (100 -200)); }
";

    // A -> B, A -> C. P(A) = (0.3 0.7); P(B | A) rows (p 1-p) and (0.2 0.8); P(C | A) rows (0.5 0.5) and (0.1 0.9).
    static string Chain(double p) => @"net { }
node A { states = (""a0"" ""a1""); }
node B { states = (""b0"" ""b1""); }
node C { states = (""c0"" ""c1""); }
potential (A) { data = (0.3 0.7); }
potential (B | A) { data = ((P 1-P) (0.2 0.8)); }
potential (C | A) { data = ((0.5 0.5) (0.1 0.9)); }
".Replace("1-P", (1 - p).ToString("R", CultureInfo.InvariantCulture)).Replace("P", p.ToString("R", CultureInfo.InvariantCulture));

    static Domain Parse(string net) => CoreTests.Parse(net);

    [Fact]
    public void ExpectedUtilitiesAndPolicies()
    {
      Domain d = Parse(InvestNet);
      var w = (DiscreteChanceNode)d.GetNodeByName("W");
      var f = (DiscreteChanceNode)d.GetNodeByName("F");
      var inv = (DiscreteDecisionNode)d.GetNodeByName("Invest");
      var u = (UtilityNode)d.GetNodeByName("U");
      // A utility node reports kind H_KIND_OTHER.
      Assert.Equal(Node.Kind.H_KIND_OTHER, u.GetKind());
      d.Compile();
      // Uniform policy: EU(no) = 0, EU(yes) = .6*100 - .4*200 = -20, overall -10.
      Assert.Equal(0, inv.GetExpectedUtility(0), 9);
      Assert.Equal(-20, inv.GetExpectedUtility(1), 9);
      Assert.Equal(-10, d.GetExpectedUtility(), 9);
      Assert.Equal(-10, u.GetExpectedUtility(), 9);
      // W's expected utilities are conditioned on its state under the uniform policy: good gives
      // 0.5 * 100, bad gives 0.5 * -200.
      Assert.Equal(0.5 * 100, w.GetExpectedUtility(0), 9);
      Assert.Equal(0.5 * -200, w.GetExpectedUtility(1), 9);
      // Min and max span the utility table entries, -200 and 100.
      Assert.Equal(-200, u.GetMinUtility());
      Assert.Equal(100, u.GetMaxUtility());
      // Variance is E[U^2] - E[U]^2: 0.5 * (0.6 * 10000 + 0.4 * 40000) = 11000, less (-10)^2,
      // giving 10900.
      Assert.Equal(0.5 * (0.6 * 1e4 + 0.4 * 4e4) - 100, u.GetVarianceOfUtility(), 6);
      // Only F is requisite for Invest: Z is d-separated from U given Invest and F.
      Assert.Equal(new Node[] { f }, inv.GetRequisiteParents());
      // With Z left out, F is also the only requisite ancestor.
      Assert.Equal(new Node[] { f }, inv.GetRequisiteAncestors());

      // Best policy: yes after "up" (.54*100 - .08*200 = 38 > 0), no after "down" (.06*100 - .32*200 < 0).
      d.UpdatePolicies();
      Assert.Equal(38, d.GetExpectedUtility(), 9);
      // The policy invests exactly when F is up, so P(yes) = P(up) = 0.54 + 0.08 = 0.62, while
      // EU(yes) stays the unconditional -20.
      Assert.Equal(0.62, inv.GetBelief(1), 9);
      Assert.Equal(-20, inv.GetExpectedUtility(1), 9);
      // Only investing after up has nonzero utility: E[U^2] = 5400 + 3200 = 8600, minus 38^2 =
      // 1444.
      Assert.Equal(0.54 * 1e4 + 0.08 * 4e4 - 38 * 38, u.GetVarianceOfUtility(), 6);

      f.SelectState(1);
      d.Propagate();
      // Given down the policy says no, so the expected utility and U's min and max all drop to 0;
      // EU(yes) is divided by P(down) = 0.06 + 0.32 = 0.38, giving about -152.6.
      Assert.Equal(0, d.GetExpectedUtility(), 9);
      Assert.Equal((0.06 * 100 - 0.32 * 200) / 0.38, inv.GetExpectedUtility(1), 9);
      Assert.Equal(0, u.GetMinUtility());
      Assert.Equal(0, u.GetMaxUtility());
      d.Delete();
    }

    // Umbrella is declared before Test, though Test comes first: Test -> T -> Umbrella.
    [Fact]
    public void PoliciesFollowTheGraphNotTheDeclarationOrder()
    {
      Domain d = Parse(@"net { }
node W { states = (""rain"" ""sun""); }
decision Umbrella { states = (""take"" ""leave""); }
decision Test { states = (""no"" ""yes""); }
node T { states = (""t0"" ""t1""); }
utility U1 { }
utility U2 { }
utility UT { }
potential (W) { data = (0.3 0.7); }
potential (T | Test W) { data = (((0.5 0.5) (0.5 0.5)) ((0.9 0.1) (0.2 0.8))); }
potential (Umbrella | Test T) { }
potential (Test) { }
potential (U1 | Umbrella W) { data = ((-5 -10) (-100 0)); }
potential (U2 | Umbrella) { data = (-2 0); }
potential (UT | Test) { data = (0 -3); }
");
      d.Compile();
      d.UpdatePolicies();
      // Test, then take after t0 (P = .41: -5*.27 - 10*.14 - 2*.41), leave after t1 (-100*.03): -3.57 - 3 - 3.
      Assert.Equal(-9.57, d.GetExpectedUtility(), 9);
      // Testing is chosen with probability 1, and take then occurs exactly when T is t0.
      Assert.Equal(1, ((DiscreteNode)d.GetNodeByName("Test")).GetBelief(1), 9);
      Assert.Equal(0.41, ((DiscreteNode)d.GetNodeByName("Umbrella")).GetBelief(0), 9);
      d.Delete();
    }

    [Fact]
    public void MapConfigurationsFollowTheExactJoint()
    {
      Domain d = Parse(Chain(0.9));
      var b = (DiscreteNode)d.GetNodeByName("B");
      var c = (DiscreteNode)d.GetNodeByName("C");
      d.Compile();
      // Brute-force joint of (B, C) with A summed out: (b0 c0) 0.149, (b0 c1) 0.261, (b1 c0)
      // 0.071, (b1 c1) 0.519.
      double[] pa = { 0.3, 0.7 }, pb = { 0.9, 0.2 }, pc = { 0.5, 0.1 };
      var joint = new List<(ulong, ulong, double)>();
      for (ulong i = 0; i < 2; i++)
        for (ulong j = 0; j < 2; j++)
          joint.Add((i, j, Enumerable.Range(0, 2).Sum(a =>
            pa[a] * (i == 0 ? pb[a] : 1 - pb[a]) * (j == 0 ? pc[a] : 1 - pc[a]))));
      // Keeping those of at least 0.1 and sorting by probability leaves (b1 c1), (b0 c1), (b0 c0).
      var expect = joint.Where(t => t.Item3 >= 0.1).OrderByDescending(t => t.Item3).ToList();
      Assert.Equal(3, expect.Count);

      // The library must return the same configurations in the same descending order, as state
      // indices of B and C; index 3 is out of range.
      d.FindMAPConfigurations(new NodeList { b, c }, 0.1);
      Assert.Equal(3UL, d.GetNumberOfMAPConfigurations());
      for (int k = 0; k < 3; k++)
      {
        Assert.Equal(new[] { expect[k].Item1, expect[k].Item2 }, d.GetMAPConfiguration((ulong)k));
        Assert.Equal(expect[k].Item3, d.GetProbabilityOfMAPConfiguration((ulong)k), 12);
      }
      Assert.Throws<ExceptionUsage>(() => d.GetMAPConfiguration(3));
      d.Delete();
    }

    // P(A = a0 | B = b0) as a function of x = P(b0 | a0).
    static double PosteriorA0(double x)
    {
      // Each call parses a fresh Domain, so no state carries over between values of x.
      Domain d = Parse(Chain(x));
      d.Compile();
      ((DiscreteNode)d.GetNodeByName("B")).SelectState(0);
      d.Propagate();
      double r = ((DiscreteNode)d.GetNodeByName("A")).GetBelief(0);
      d.Delete();
      return r;
    }

    /// <summary>
    /// Evaluates the ratio of two linear functions of the parameter x that the four sensitivity
    /// constants define.
    /// </summary>
    static double Ratio(double[] k, double x) => (k[0] * x + k[1]) / (k[2] * x + k[3]);

    [Fact]
    public void SensitivityConstantsMatchAChangedTable()
    {
      Domain d = Parse(Chain(0.9));
      var a = (DiscreteChanceNode)d.GetNodeByName("A");
      var b = (DiscreteChanceNode)d.GetNodeByName("B");
      var c = (DiscreteChanceNode)d.GetNodeByName("C");
      d.Compile();
      b.SelectState(0);
      d.Propagate();
      // The output is A = a0 given b0; B's constants should trace P(a0 | b0) = 0.3x / (0.3x +
      // 0.14) as x = P(b0 | a0) varies, with its row partner at 1 - x.
      a.ComputeSensitivityData(0);
      double[] k = b.GetSensitivityConstants(0);
      Assert.Equal(a.GetBelief(0), Ratio(k, 0.9), 12);
      // The same constants must predict the posteriors of domains reparsed with x = 0.1 and 0.6.
      foreach (double x in new[] { 0.1, 0.6 })
        Assert.Equal(PosteriorA0(x), Ratio(k, x), 12);
      // C carries no evidence, so its table cannot move P(A | B = b0).
      Assert.Equal(new Node[] { a, b }, d.GetSensitivitySet());

      // Outputs A = a0 and C = c1; for x = P(c1 | a0): P(c1 | b0) = (.27 x + .126) / .41.
      d.ComputeSensitivityData(new NodeList { a, c }, new ulong[] { 0, 1 });
      // With two outputs, sets and constants are addressed by output index: 0 for A = a0, 1 for C
      // = c1. Output 0 must match the single-output result, and index 2 does not exist.
      Assert.Equal(3, d.GetSensitivitySet(1).Count);
      double[] kc = c.GetSensitivityConstants(1, 1);
      foreach (double x in new[] { 0.2, 0.5, 0.7 })
        Assert.Equal((0.27 * x + 0.126) / 0.41, Ratio(kc, x), 12);
      Assert.Equal(a.GetBelief(0), Ratio(b.GetSensitivityConstants(0, 0), 0.9), 12);
      Assert.Throws<ExceptionUsage>(() => d.GetSensitivitySet(2));
      d.Delete();
    }

    // X (h0 .5, h1 .3, h2 .2); P(E1 = yes | X) = (.8 .3 .1), P(E2 = yes | X) = (.6 .5 .1).
    const string ExplainNet = @"net { }
node X { states = (""h0"" ""h1"" ""h2""); }
node E1 { states = (""yes"" ""no""); }
node E2 { states = (""yes"" ""no""); }
potential (X) { data = (0.5 0.3 0.2); }
potential (E1 | X) { data = ((0.8 0.2) (0.3 0.7) (0.1 0.9)); }
potential (E2 | X) { data = ((0.6 0.4) (0.5 0.5) (0.1 0.9)); }
";

    [Fact]
    public void ExplanationsRankEvidenceSubsets()
    {
      Domain d = Parse(ExplainNet);
      var x = (DiscreteNode)d.GetNodeByName("X");
      var e1 = (DiscreteNode)d.GetNodeByName("E1");
      var e2 = (DiscreteNode)d.GetNodeByName("E2");
      d.Compile();
      // No explanation data has been computed yet, so asking for the number of explanations is a
      // usage error.
      Assert.Throws<ExceptionUsage>(() => d.GetNumberOfExplanations());
      e1.SelectState(0);
      e2.SelectState(0);
      d.Propagate();

      // Against X != h0 (weights .3 and .2 of h1 and h2).
      double s1 = 0.8 / ((0.3 * 0.3 + 0.2 * 0.1) / 0.5), s2 = 0.6 / ((0.3 * 0.5 + 0.2 * 0.1) / 0.5);
      // Scores are Bayes factors P(e | h0) / P(e | not h0): s1 = 0.8 / 0.22 ≈ 3.64, s2 = 0.6 /
      // 0.34 ≈ 1.76, s12 = 0.48 / 0.094 ≈ 5.11, so the pair ranks first.
      double s12 = 0.8 * 0.6 / ((0.3 * 0.3 * 0.5 + 0.2 * 0.1 * 0.1) / 0.5);
      // The hypothesis is X = h0, with evidence subsets of up to two nodes.
      x.ComputeExplanationData(0, 2);
      Assert.Equal(3UL, d.GetNumberOfExplanations());
      double[] scores = { s12, s1, s2 };
      for (ulong r = 0; r < 3; r++)
        Assert.Equal(scores[r], d.GetExplanationScore(r), 9);
      Assert.Equal(new Node[] { e1, e2 }, d.GetExplanation(0));
      Assert.Equal(new Node[] { e1 }, d.GetExplanation(1));
      Assert.Equal(new Node[] { e2 }, d.GetExplanation(2));

      // Against X = h1, subsets of one node only.
      x.ComputeExplanationData(0, x, 1, 1);
      Assert.Equal(2UL, d.GetNumberOfExplanations());
      // Against h1 alone the denominators are h1's likelihoods: 0.8 / 0.3 ≈ 2.67 for E1 beats 0.6
      // / 0.5 = 1.2 for E2.
      Assert.Equal(0.8 / 0.3, d.GetExplanationScore(0), 9);
      Assert.Equal(0.6 / 0.5, d.GetExplanationScore(1), 9);
      Assert.Equal(new Node[] { e2 }, d.GetExplanation(1));
      d.Delete();
    }

    [Fact]
    public void SimulationDrawsFromThePosterior()
    {
      Domain d = Parse(InvestNet);
      var w = (DiscreteChanceNode)d.GetNodeByName("W");
      var inv = (DiscreteDecisionNode)d.GetNodeByName("Invest");
      var u = (UtilityNode)d.GetNodeByName("U");
      d.Compile();
      // Seeding makes the 4000 draws the same on every run.
      d.SeedRandom(3);
      int good = 0, n = 4000;
      double[,] util = { { 0, 0 }, { 100, -200 } };
      bool negative = false;
      for (int i = 0; i < n; i++)
      {
        d.Simulate();
        ulong ws = w.GetSampledState(), s = inv.GetSampledState();
        good += ws == 0 ? 1 : 0;
        // Each draw is one full configuration, so the sampled utility must be the table entry for
        // the sampled decision and market state.
        Assert.Equal(util[s, ws], u.GetSampledUtility());
        negative |= u.GetSampledUtility() < 0;
      }
      // A negative utility needs yes and bad drawn together at least once.
      Assert.True(negative);
      // The share of good should match the prior 0.6; ±0.03 is about four standard errors for 4000
      // draws (sqrt(0.24 / 4000) ≈ 0.0077).
      Assert.InRange(good / (double)n, 0.57, 0.63);
      d.Delete();
    }

    [Fact]
    public void SeededDeviatesRepeatAndNormalsCentre()
    {
      Domain d = Parse(InvestNet);
      d.SeedRandom(7);
      double[] first = Enumerable.Range(0, 50).Select(_ => d.GetUniformDeviate()).ToArray();
      d.SeedRandom(7);
      // Reseeding with the same value repeats the sequence exactly; every value lies in [0, 1).
      Assert.Equal(first, Enumerable.Range(0, 50).Select(_ => d.GetUniformDeviate()));
      Assert.All(first, v => Assert.InRange(v, 0.0, 0.999999999));

      d.SeedRandom(11);
      // The second argument acts as the variance: the sample variance is expected near 4, and a
      // negative value is rejected. A mean within ±0.1 is about three standard errors (2 /
      // sqrt(4000) ≈ 0.032).
      double[] z = Enumerable.Range(0, 4000).Select(_ => d.GetNormalDeviate(0, 4)).ToArray();
      Assert.Contains(z, v => v < 0);
      double mean = z.Average(), var = z.Select(v => (v - mean) * (v - mean)).Average();
      Assert.InRange(mean, -0.1, 0.1);
      Assert.InRange(var, 3.7, 4.3);
      Assert.Throws<ExceptionUsage>(() => d.GetNormalDeviate(0, -1));
      d.Delete();
    }
  }
}
