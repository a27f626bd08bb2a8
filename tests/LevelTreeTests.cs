/*
 * Tests that a Level keeps its children as an ordered, doubly linked list with parent, index and
 * dotted full index, relinks neighbours on removal or release, and that a bonus set on a level
 * passes its extra children and nested bonuses to that level's parent.
 */
using Xunit;

public class LevelTreeTests : Scene
{
    [Fact]
    public void ChildrenStayLinkedAndIndexed()
    {
        Level root = NewLevel("Root"), a = NewLevel("A"), b = NewLevel("B"), c = NewLevel("C"), b1 = NewLevel("B1");
        root.AddChildAsLast(c);
        root.AddChild(0, a);
        root.AddChild(1, b);
        b.AddChildAsLast(b1);
        // a is already root's first child, and the later assertion still expects a, b, c, so
        // adding an existing child again neither duplicates nor moves it.
        root.AddChildAsLast(a);

        Assert.Equal(new[] { a, b, c }, root.ChildLevels);
        Assert.Same(b, a.Next);
        Assert.Same(c, b.Next);
        Assert.Same(a, b.Previous);
        Assert.Same(b, c.Previous);
        Assert.Null(a.Previous);
        Assert.Same(root, b.Parent);
        Assert.Equal(1, b.Index);
        Assert.Equal("0", root.FullIndex);
        // The root adds no segment; each level below adds its Index plus one, so b at Index 1
        // gives "2" and b1 at Index 0 gives "2.1".
        Assert.Equal("2.1", b1.FullIndex);

        root.RemoveChild(b);
        Assert.Same(c, a.Next);
        Assert.Same(a, c.Previous);
        Assert.Null(b.Parent);
        Assert.Null(b.Next);

        c.Release();
        Assert.Equal(new[] { a }, root.ChildLevels);
        Assert.Null(a.Next);
    }

    [Fact]
    public void BonusGivesUpExtraChildrenAndReplacedBonusReturnsToParent()
    {
        Level root = NewLevel("Root"), a = NewLevel("A"), bonus = NewLevel("Bonus"), first = NewLevel("First"), extra = NewLevel("Extra");
        root.AddChildAsLast(a);
        bonus.AddChildAsLast(first);
        bonus.AddChildAsLast(extra);

        // The bonus keeps only its first child; extra goes to a's parent, and the bonus takes
        // Index -1 and a's full index "1".
        a.LeftBonus = bonus;

        Assert.True(bonus.IsBonusLevel);
        Assert.Same(a, bonus.Parent);
        Assert.Equal(-1, bonus.Index);
        Assert.Equal("1", bonus.FullIndex);
        Assert.Equal(new[] { first }, bonus.ChildLevels);
        Assert.Same(root, extra.Parent);

        Level replacement = NewLevel("Replacement");
        a.LeftBonus = replacement;

        Assert.Same(replacement, a.LeftBonus);
        Assert.False(bonus.IsBonusLevel);
        Assert.Empty(bonus.ChildLevels);
        Assert.Equal(new[] { a, bonus }, root.ChildLevels);
        Assert.Same(bonus, a.Next);
    }

    [Fact]
    public void NestedBonusGoesToParentAndReleasedBonusIsCleared()
    {
        Level root = NewLevel("Root"), a = NewLevel("A"), other = NewLevel("Other"), bonus = NewLevel("Bonus"), nested = NewLevel("Nested");
        root.AddChildAsLast(a);
        other.AddChildAsLast(bonus);
        bonus.LeftBonus = nested;

        // Although bonus is a child of other, its nested left bonus is handed to root, a's parent,
        // and not left in other.
        a.RightBonus = bonus;

        Assert.False(bonus.HasLeftBonus);
        Assert.Same(root, nested.Parent);
        Assert.DoesNotContain(nested, other.ChildLevels);

        // A new bonus with no Parent of its own gives up its nested bonus in the same way.
        Level left = NewLevel("Left"), inner = NewLevel("Inner");
        left.LeftBonus = inner;
        a.LeftBonus = left;
        Assert.False(left.HasLeftBonus);
        Assert.Same(root, inner.Parent);

        bonus.Release();
        Assert.False(a.HasRightBonus);

        a.HardReset();
        Assert.False(a.HasLeftBonus);
        Assert.Null(a.Parent);
        Assert.Null(a.Next);
    }
}
