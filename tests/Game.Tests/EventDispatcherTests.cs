/*
 * Checks the order in which EventDispatcher calls the listeners of one event type: by priority, on
 * duplicate adds, on adds and removals during a dispatch, on StopPropagation, and on a dispatch
 * nested inside another. Each listener is wrapped by Log, which appends a name to the shared calls
 * list, and Dispatch reads that order back.
 */
using System.Collections.Generic;
using Core.Event;
using Xunit;

public class EventDispatcherTests
{
	const string Type = "evt";

	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts with an empty dispatcher and
	/// log.
	/// </summary>
	readonly EventDispatcher dispatcher = new EventDispatcher();
	readonly List<string> calls = new List<string>();

	EventListener Log(string name, System.Action<AppEvent> then = null)
	{
		return e =>
		{
			calls.Add(name);
			then?.Invoke(e);
		};
	}

	List<string> Dispatch()
	{
		calls.Clear();
		dispatcher.DispatchEvent(Type);
		// A copy, so the Clear at the start of the next Dispatch leaves the returned list
		// unchanged.
		return new List<string>(calls);
	}

	[Fact]
	public void ListenersRunByDescendingPriorityThenInAddOrder()
	{
		dispatcher.AddEventListener(Type, Log("a"));
		dispatcher.AddEventListener(Type, Log("b"), 5);
		dispatcher.AddEventListener(Type, Log("c"));
		dispatcher.AddEventListener(Type, Log("d"), 5);
		dispatcher.AddEventListener(Type, Log("e"), -1);

		// Priority 5 runs first in add order (b, d), then a and c, which were added without a
		// priority, then e at -1.
		Assert.Equal(new[] { "b", "d", "a", "c", "e" }, Dispatch());
	}

	[Fact]
	public void SecondAddOfTheSameListenerIsIgnored()
	{
		EventListener a = Log("a");
		dispatcher.AddEventListener(Type, a);
		// Ignored: a keeps the priority of its first add, so it runs after b at 5.
		dispatcher.AddEventListener(Type, a, 10);
		dispatcher.AddEventListener(Type, Log("b"), 5);

		Assert.Equal(new[] { "b", "a" }, Dispatch());

		dispatcher.RemoveEventListener(Type, a);
		Assert.Equal(new[] { "b" }, Dispatch());
	}

	[Theory]
	[InlineData(10)]
	[InlineData(0)]
	public void ListenerAddedDuringDispatchRunsFromTheNextPassOnly(int priority)
	{
		EventListener late = Log("late");
		dispatcher.AddEventListener(Type, Log("a", e => dispatcher.AddEventListener(Type, late, priority)));
		dispatcher.AddEventListener(Type, Log("b"));

		Assert.Equal(new[] { "a", "b" }, Dispatch());
		Assert.Contains("late", Dispatch());
	}

	public static IEnumerable<object[]> RemovalCases()
	{
		// who removes, whom it removes, whether it first adds a listener in the same pass, expected calls
		yield return new object[] { "a", "a", false, new[] { "a", "b", "c" } };
		yield return new object[] { "a", "b", false, new[] { "a", "c" } };
		// b removes a, which has already run in this pass, so a must not run again, and the
		// listener b added first waits for the next pass.
		yield return new object[] { "b", "a", true, new[] { "a", "b", "c" } };
		yield return new object[] { "a", "b", true, new[] { "a", "c" } };
	}

	[Theory]
	[MemberData(nameof(RemovalCases))]
	public void ListenerRemovedDuringDispatchNeitherSkipsNorRepeatsAnother(string remover, string removed, bool addFirst, string[] expected)
	{
		var listeners = new Dictionary<string, EventListener>();
		foreach (string name in new[] { "a", "b", "c" })
		{
			string self = name;
			listeners[name] = Log(name, e =>
			{
				if (self == remover)
				{
					if (addFirst)
					{
						dispatcher.AddEventListener(Type, Log("late"), -1);
					}
					dispatcher.RemoveEventListener(Type, listeners[removed]);
				}
			});
			dispatcher.AddEventListener(Type, listeners[name]);
		}

		Assert.Equal(expected, Dispatch());
		Assert.DoesNotContain(removed, Dispatch());
	}

	[Fact]
	public void StopPropagationSkipsLowerPrioritiesOfThatEventOnly()
	{
		dispatcher.AddEventListener(Type, Log("a", e => e.StopPropagation()), 1);
		dispatcher.AddEventListener(Type, Log("b"));

		Assert.Equal(new[] { "a" }, Dispatch());
		Assert.Equal(new[] { "a" }, Dispatch());
	}

	[Fact]
	public void NestedDispatchOfTheSameTypeRunsAFullPassAndTheOuterPassGoesOn()
	{
		bool inner = false;
		EventListener b = null;
		dispatcher.AddEventListener(Type, Log("a", e =>
		{
			// Guards the nested dispatch, so the inner pass's own call of a does not dispatch
			// again.
			if (!inner)
			{
				inner = true;
				dispatcher.DispatchEvent(Type);
				inner = false;
			}
		}));
		b = Log("b", e => dispatcher.RemoveEventListener(Type, b));
		dispatcher.AddEventListener(Type, b);
		// Each call adds a new delegate, so the inner pass and the outer pass each add their own
		// late listener at -1.
		dispatcher.AddEventListener(Type, Log("c", e => dispatcher.AddEventListener(Type, Log("late"), -1)));
		dispatcher.AddEventListener(Type, Log("d", e =>
		{
			if (inner)
			{
				e.StopPropagation();
			}
		}));
		dispatcher.AddEventListener(Type, Log("e"), -2);

		// The inner pass removes b, adds a listener and stops its own event: the outer pass calls
		// neither b nor the added one, and goes on past d.
		Assert.Equal(new[] { "a", "a", "b", "c", "d", "c", "d", "e" }, Dispatch());
	}
}
