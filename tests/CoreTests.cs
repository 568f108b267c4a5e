/*
 * Runs the basic inference cycle on small NET texts and checks the results against values worked
 * out by hand from ChainNet's tables. Each test parses the text into a Domain, compiles it, enters
 * evidence, propagates, then reads beliefs and normalization constants. Each test builds its own
 * Domain, so tests share only the constant net text. Parse, List and Listener are internal so the
 * decision and learning tests can reuse them. The tests also pin down the call order: beliefs only
 * after Compile, and new evidence shows only after Propagate; breaking either rule throws a usage
 * or liveness exception.
 */
namespace HAPI.Tests
{
  using System;
  using System.Collections.Generic;
  using Xunit;

  /// <summary>
  /// The core job: parse a network, compile, enter evidence, propagate, read beliefs.
  /// </summary>
  public class CoreTests
  {
    // A -> B, A -> C. P(A) = (0.3, 0.7); P(B | A) rows (0.9 0.1) and (0.2 0.8); P(C | A) rows (0.5 0.5) and (0.1 0.9).
    internal const string ChainNet = @"net { }
node A { label = ""A""; position = (10 20); states = (""a0"" ""a1""); }
node B { states = (""b0"" ""b1""); }
node C { states = (""c0"" ""c1""); }
potential (A) { data = (0.3 0.7); }
potential (B | A) { data = ((0.9 0.1) (0.2 0.8)); }
potential (C | A) { data = ((0.5 0.5) (0.1 0.9)); }
";

    /// <summary>
    /// Parse listener that keeps only the line number of each reported error, in the order
    /// reported, so tests can assert where parsing failed; the message text is dropped.
    /// </summary>
    internal class Listener : ParseListener
    {
      public List<ulong> Lines = new List<ulong>();
      public void ParseError(ulong line, string msg) { Lines.Add(line); }
    }

    /// <summary>
    /// Builds a Domain from NET text with the default class parse listener; the decision and
    /// learning tests call this too.
    /// </summary>
    internal static Domain Parse(string net)
    {
      return new Domain(net, new DefaultClassParseListener());
    }

    /// <summary>
    /// Packs nodes into a NodeList; with no arguments it gives an empty list, which the learning
    /// tests pass as an empty evidence set.
    /// </summary>
    internal static NodeList List(params Node[] nodes)
    {
      NodeList l = new NodeList();
      l.AddRange(nodes);
      return l;
    }

    [Fact]
    public void SelectedStatePropagatesToExactPosterior()
    {
      Domain d = Parse(ChainNet);
      DiscreteChanceNode a = (DiscreteChanceNode)d.GetNodeByName("A");
      DiscreteChanceNode b = (DiscreteChanceNode)d.GetNodeByName("B");
      DiscreteChanceNode c = (DiscreteChanceNode)d.GetNodeByName("C");
      d.Compile();
      Assert.True(d.IsCompiled());
      // Compiling alone gives the prior marginals: P(c0) = 0.3 * 0.5 + 0.7 * 0.1 = 0.22.
      Assert.Equal(0.3 * 0.5 + 0.7 * 0.1, c.GetBelief(0), 12);

      b.SelectState(0);
      Assert.True(d.EvidenceToPropagate());
      d.Propagate();
      // pe is P(b0) = 0.27 + 0.14 = 0.41, which propagation reports as the normalization constant;
      // A's posterior is each joint term divided by it.
      double pe = 0.3 * 0.9 + 0.7 * 0.2;
      Assert.Equal(pe, d.GetNormalizationConstant(), 12);
      Assert.Equal(Math.Log(pe), d.GetLogNormalizationConstant(), 12);
      Assert.Equal(0.3 * 0.9 / pe, a.GetBelief(0), 12);
      Assert.Equal(0.7 * 0.2 / pe, a.GetBelief(1), 12);
      // C is reached only through A: P(c0 | b0) = (0.27 * 0.5 + 0.14 * 0.1) / 0.41 = 0.149 / 0.41.
      Assert.Equal((0.27 * 0.5 + 0.14 * 0.1) / pe, c.GetBelief(0), 12);
      Assert.Equal(1.0, b.GetBelief(0), 12);
      Assert.True(d.EvidenceIsPropagated());
      Assert.False(d.EvidenceToPropagate());
      // Propagate with no arguments leaves sum equilibrium in normal evidence mode.
      Assert.True(d.EquilibriumIs(Domain.Equilibrium.H_EQUILIBRIUM_SUM));
      Assert.True(d.EvidenceModeIs(Domain.EvidenceMode.H_EVIDENCE_MODE_NORMAL));
      d.Delete();
    }

    [Fact]
    public void LikelihoodFindingsAndRetraction()
    {
      Domain d = Parse(ChainNet);
      DiscreteNode a = (DiscreteNode)d.GetNodeByName("A");
      DiscreteNode c = (DiscreteNode)d.GetNodeByName("C");
      d.Compile();
      c.EnterFinding(0, 0.5);
      c.EnterFinding(1, 1.0);
      // The entered finding changes at once, while the propagated finding keeps 1 until Propagate
      // runs.
      Assert.Equal(0.5, c.GetEnteredFinding(0));
      Assert.Equal(1.0, c.GetPropagatedFinding(0));
      d.Propagate(Domain.Equilibrium.H_EQUILIBRIUM_SUM, Domain.EvidenceMode.H_EVIDENCE_MODE_FAST_RETRACTION);
      Assert.Equal(0.5, c.GetPropagatedFinding(0));
      Assert.True(d.EvidenceModeIs(Domain.EvidenceMode.H_EVIDENCE_MODE_FAST_RETRACTION));
      // Each branch of A weighs C's row by the likelihood (0.5, 1): under a0 0.25 + 0.5 = 0.75,
      // under a1 0.05 + 0.9 = 0.95, so pe = 0.225 + 0.665 = 0.89.
      double pe = 0.3 * (0.5 * 0.5 + 0.5) + 0.7 * (0.5 * 0.1 + 0.9);
      Assert.Equal(pe, d.GetNormalizationConstant(), 12);
      Assert.Equal(0.3 * 0.75 / pe, a.GetBelief(0), 12);

      // Retracting C's findings puts its entered finding back to 1; the a1 selection made next is
      // cleared by the domain-wide retraction, so propagation returns the prior and a
      // normalization constant of 1.
      c.RetractFindings();
      Assert.Equal(1.0, c.GetEnteredFinding(0));
      a.SelectState(1);
      d.RetractFindings();
      d.Propagate();
      Assert.Equal(0.3, a.GetBelief(0), 12);
      Assert.Equal(1.0, d.GetNormalizationConstant(), 12);
    }

    [Fact]
    public void MaxEquilibriumGivesScaledMaxMarginals()
    {
      Domain d = Parse(ChainNet);
      DiscreteNode a = (DiscreteNode)d.GetNodeByName("A");
      DiscreteNode b = (DiscreteNode)d.GetNodeByName("B");
      d.Compile();
      // In max equilibrium each belief is the largest joint probability consistent with that
      // state, scaled so the overall maximum is 1.
      d.Propagate(Domain.Equilibrium.H_EQUILIBRIUM_MAX);
      Assert.True(d.EquilibriumIs(Domain.Equilibrium.H_EQUILIBRIUM_MAX));
      // The largest configuration is (a1 b1 c1) = 0.7*0.8*0.9 = 0.504; with a0 or b0 it is (a0 b0 c*) = 0.3*0.9*0.5 = 0.135.
      Assert.Equal(1.0, a.GetBelief(1), 12);
      Assert.Equal(0.135 / 0.504, a.GetBelief(0), 12);
      // For b0 the best case is a0 (0.3 * 0.9 * 0.5 = 0.135), which beats a1 (0.7 * 0.2 * 0.9 =
      // 0.126).
      Assert.Equal(0.135 / 0.504, b.GetBelief(0), 12);
    }

    [Fact]
    public void CompileStatesAndEngineResets()
    {
      Domain d = Parse(ChainNet);
      DiscreteNode a = (DiscreteNode)d.GetNodeByName("A");
      Assert.False(d.IsCompiled());
      d.Compile();
      // Right after Compile, no tables are waiting to be propagated and CG evidence counts as
      // propagated.
      Assert.False(d.TablesToPropagate());
      Assert.True(d.CgEvidenceIsPropagated());
      a.SelectState(0);
      d.Propagate();
      // Initialize brings back the prior 0.3, yet after the next Propagate and
      // ResetInferenceEngine P(a0) is 1, so the a0 selection is still entered by then.
      d.Initialize();
      Assert.Equal(0.3, a.GetBelief(0), 12);
      d.Propagate();
      d.SaveToMemory();
      d.ResetInferenceEngine();
      Assert.Equal(1.0, a.GetBelief(0), 12);
      d.Uncompile();
      Assert.False(d.IsCompiled());
      // Once the domain is uncompiled, SaveToMemory is a usage error.
      Assert.Throws<ExceptionUsage>(() => d.SaveToMemory());
    }

    [Fact]
    public void NodesMadeInCodeKeepTheirStates()
    {
      Domain d = new Domain();
      LabelledDCNode n = new LabelledDCNode(d);
      // The state count is set before the labels; states can then be looked up by index or by
      // label.
      n.SetNumberOfStates(3);
      string[] labels = { "low", "mid", "high" };
      for (ulong i = 0; i < 3; ++i) n.SetStateLabel(i, labels[i]);
      Assert.Equal(3UL, n.GetNumberOfStates());
      Assert.Equal("mid", n.GetStateLabel(1));
      Assert.Equal(2L, n.GetStateIndex("high"));
      // An unknown label and index 3, one past the last state, both throw ExceptionUsage.
      Assert.Throws<ExceptionUsage>(() => n.GetStateIndex("none"));
      Assert.Throws<ExceptionUsage>(() => n.GetStateLabel(3));
      d.Delete();
    }

    [Fact]
    public void ParsedNodesGetTheClassOfTheirCategoryAndKind()
    {
      Domain d = Parse(@"net { }
node N { states = (""1"" ""2""); subtype = number; state_values = (1 2); }
decision D { states = (""yes"" ""no""); }
utility U { }
continuous node X { }
node L { states = (""x"" ""y""); }
potential (N) { data = (0.5 0.5); }
potential (D) { }
potential (U | D) { data = (1 -1); }
potential (X | L) { data = (normal (0, 1) normal (1, 2)); }
potential (L) { data = (0.4 0.6); }
");
      // Each declaration in the text yields its own node class: numbered subtype, decision,
      // utility, continuous, and a plain labelled chance node.
      Assert.IsType<NumberedDCNode>(d.GetNodeByName("N"));
      Assert.IsType<LabelledDDNode>(d.GetNodeByName("D"));
      Assert.IsType<UtilityNode>(d.GetNodeByName("U"));
      Assert.IsType<ContinuousChanceNode>(d.GetNodeByName("X"));
      Assert.IsType<LabelledDCNode>(d.GetNodeByName("L"));
      // Repeated lookups give the same object, and an unknown name gives null rather than an
      // exception.
      Assert.Same(d.GetNodeByName("L"), d.GetNodeByName("L"));
      Assert.Null(d.GetNodeByName("Missing"));
    }

    [Fact]
    public void ParseErrorReachesListenerAndConstructorThrows()
    {
      Listener listener = new Listener();
      Assert.ThrowsAny<ExceptionIxsazo>(() => new Domain("net { }\nnode A { states = (\"a\" \"b\"); }\nnode B { states = (\"x\" \n potential ( { }\n", listener));
      Assert.NotEmpty(listener.Lines);
      Assert.Equal(4UL, listener.Lines[0]);
    }

    [Fact]
    public void DeletedDomainLeavesDeadNodes()
    {
      Domain d = Parse(ChainNet);
      DiscreteNode a = (DiscreteNode)d.GetNodeByName("A");
      d.Delete();
      Assert.False(d.IsAlive());
      // Deleting the Domain also kills nodes fetched from it earlier; calls on either then throw
      // ExceptionObjectNotAlive.
      Assert.False(a.IsAlive());
      Assert.Throws<ExceptionObjectNotAlive>(() => a.GetNumberOfStates());
      Assert.Throws<ExceptionObjectNotAlive>(() => d.Compile());
    }

    [Fact]
    public void BeliefsNeedACompiledDomainAndAStateInRange()
    {
      Domain d = Parse(ChainNet);
      DiscreteNode a = (DiscreteNode)d.GetNodeByName("A");
      // Beliefs need Compile first; A has only states 0 and 1, so indices 2 and 5 are rejected.
      Assert.Throws<ExceptionUsage>(() => a.GetBelief(0));
      d.Compile();
      Assert.Throws<ExceptionUsage>(() => a.GetBelief(2));
      Assert.Throws<ExceptionUsage>(() => a.SelectState(5));
    }

    [Fact]
    public void FunctionNodeTakesPartInInference()
    {
      Domain d = Parse(@"net { }
node A { states = (""a0"" ""a1""); }
function node F { states = (""f0"" ""f1""); }
node C { states = (""c0"" ""c1""); }
potential (A) { data = (0.3 0.7); }
potential (F | A) { data = ((1 0) (0 1)); }
potential (C | F) { data = ((0.9 0.1) (0.2 0.8)); }
");
      var f = (DiscreteFunctionNode)d.GetNodeByName("F");
      var c = (DiscreteNode)d.GetNodeByName("C");
      d.Compile();
      // F copies A exactly, so P(f0) = 0.3 and P(c0) = 0.3 * 0.9 + 0.7 * 0.2 = 0.41.
      Assert.Equal(0.3, f.GetBelief(0), 12);
      Assert.Equal(0.41, c.GetBelief(0), 12);
      // Selecting f1 leaves only the a1 branch: the normalization constant is P(a1) = 0.7, and C
      // takes F's f1 row (0.2 0.8).
      f.SelectState(1);
      d.Propagate();
      Assert.Equal(0.7, d.GetNormalizationConstant(), 12);
      Assert.Equal(0.2, c.GetBelief(0), 12);
      Assert.Equal(0.8, c.GetBelief(1), 12);
    }

    [Fact]
    public void ImpossibleEvidenceFailsPropagation()
    {
      // The replacement makes both rows of B's table (1 0), so b1 has probability zero and
      // propagating that selection throws.
      Domain d = Parse(ChainNet.Replace("(0.9 0.1) (0.2 0.8)", "(1 0) (1 0)"));
      DiscreteNode b = (DiscreteNode)d.GetNodeByName("B");
      d.Compile();
      b.SelectState(1);
      Assert.ThrowsAny<ExceptionIxsazo>(() => d.Propagate());
    }
  }
}
