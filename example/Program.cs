/*
 * Builds the domain from the embedded NET text and runs Compile, then SelectState, then Propagate
 * before reading any beliefs. Delete comes last because every wrapper throws once its native
 * domain is gone.
 */
using System;
using HAPI;

// A short use of HAPI: parse a network, compile it, enter a finding, propagate, print beliefs and P(e).
class Program
{
  const string Net = @"net { }
node Rain { label = ""Rain""; states = (""yes"" ""no""); }
node Sprinkler { label = ""Sprinkler""; states = (""on"" ""off""); }
node GrassWet { label = ""Grass wet""; states = (""wet"" ""dry""); }
potential (Rain) { data = (0.2 0.8); }
potential (Sprinkler | Rain) { data = ((0.01 0.99) (0.4 0.6)); }
potential (GrassWet | Sprinkler Rain) { data = (((0.99 0.01) (0.9 0.1)) ((0.8 0.2) (0.0 1.0))); }
";

  static void Main()
  {
    Domain domain = new Domain(Net, new DefaultClassParseListener());
    domain.Compile();

    DiscreteNode grassWet = (DiscreteNode)domain.GetNodeByName("GrassWet");
    // State 0 is "wet", the first label in GrassWet's states list.
    grassWet.SelectState(0);
    domain.Propagate();

    foreach (string name in new[] { "Rain", "Sprinkler", "GrassWet" })
    {
      DiscreteNode node = (DiscreteNode)domain.GetNodeByName(name);
      for (ulong s = 0; s < node.GetNumberOfStates(); ++s)
      {
        Console.WriteLine("P({0} = {1} | grass wet) = {2:F6}", name, node.GetStateLabel(s), node.GetBelief(s));
      }
    }
    // The constant is P(wet), summed over the parent states: 0.2·0.01·0.99 + 0.2·0.99·0.8 +
    // 0.8·0.4·0.9 + 0.8·0.6·0 = 0.44838.
    Console.WriteLine("P(grass wet) = {0:F6}", domain.GetNormalizationConstant());
    // The nodes fetched above belong to this domain and stop being alive with it.
    domain.Delete();
  }
}
