/*
 * Exercises the reflection-based extension helpers with xUnit facts. It covers reading, setting
 * and copying fields by name, including a private one, and applying hide flags down a transform
 * hierarchy. It also covers copying a component onto another object and looking up dictionary
 * values by partial key. Helpers that return their receiver are chained and checked with
 * Assert.Same.
 */
using System.Collections.Generic;
using Landfall.TABS;
using SLMAStandalone;
using UnityEngine;
using Xunit;

public class ReflectionHelpersTests
{
    private class Sample
    {
        private int hidden = 1;
        public string text;
        public int number;
    }

    [Fact]
    public void Fields_AreReadSetAndCopied()
    {
        // SetField returns the instance, so it chains off the initializer and reaches the private
        // field by name.
        Sample from = new Sample { text = "b", number = 5 }.SetField("hidden", 7);
        Assert.Null(from.GetField("missing"));
        Assert.Same(from, from.SetField("missing", 3));
        Assert.Equal(7, from.GetField("hidden"));

        // DeepCopyOf fills the receiver from the argument, and the tuple check shows it includes
        // the private field.
        Sample copy = new Sample().DeepCopyOf(from);
        Assert.Equal((7, "b", 5), ((int)copy.GetField("hidden"), copy.text, copy.number));
        Sample one = new Sample().CopyField("text", from);
        Assert.Equal(("b", 0), (one.text, one.number));
        // The list stops at the first missing name.
        Sample listed = new Sample().CopyField(new[] { "text", "missing", "number" }, from);
        Assert.Equal(("b", 0), (listed.text, listed.number));
    }

    [Fact]
    public void HideFlagsAndCopiedComponents_ReachTheirObjects()
    {
        // The first unit base gives a real hierarchy with child transforms to flag.
        GameObject unit = Object.Instantiate(LandfallUnitDatabase.GetDatabase().UnitBases[0]);
        unit.transform.SetHideFlagsChildren(HideFlags.DontSave);
        Assert.All(unit.GetComponentsInChildren<Transform>(), part => Assert.Equal(HideFlags.DontSave, part.gameObject.hideFlags));
        Assert.Equal(HideFlags.None, unit.SetHideFlags(HideFlags.None).hideFlags);

        Counter source = new GameObject("source").AddComponent<Counter>();
        source.cooldown = 3f;
        source.enabled = false;
        GameObject target = new GameObject("target");
        // The copy carries both the field value and the disabled state of the source.
        Assert.Same(target, target.AddCopiedComponent(source));
        Assert.Equal((3f, false), (target.GetComponent<Counter>().cooldown, target.GetComponent<Counter>().enabled));
    }

    [Fact]
    public void GetVal_PrefersTheExactKeyThenTheLastContainingOne()
    {
        Dictionary<string, int> dic = new Dictionary<string, int> { ["Grind"] = 1, ["Grind2"] = 2, ["Grind3"] = 3 };
        Assert.Equal(1, dic.GetVal("Grind"));
        // "rind" is no key but is contained in all three, and the expected value comes from
        // Grind3.
        Assert.Equal(3, dic.GetVal("rind"));
        // With no match the result is 0, the int default.
        Assert.Equal(0, dic.GetVal("Block"));
    }
}
