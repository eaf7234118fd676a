using System.Collections.Generic;
using Holoville.HOTween;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class LibraryTests : PlayerTest
{
	[Fact]
	public void TweenMovesFromStartToEndOverItsDurationAndCompletesOnce()
	{
		var t = new GameObject("t").transform;
		int completed = 0;
		HOTween.To(t, 1f, new TweenParms().Prop("localPosition", new Vector3(10, 0, 0)).Ease(EaseType.Linear).OnComplete(() => completed++));
		Engine.Run(0.5f);
		Assert.InRange(t.localPosition.x, 4.9f, 5.1f);
		Engine.Run(1f);
		Assert.Equal(new Vector3(10, 0, 0), t.localPosition);
		Assert.Equal(1, completed);
	}

	[Fact]
	public void SequenceWaitsForPlayAndRunsItsTweensInOrder()
	{
		var t = new GameObject("t").transform;
		bool done = false;
		var s = new Sequence(new SequenceParms().OnComplete(() => done = true));
		s.Append(HOTween.To(t, 0.5f, new TweenParms().Prop("localScale", 2f).Ease(EaseType.Linear)));
		s.Append(HOTween.To(t, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, 4, 0), true).Ease(EaseType.Linear)));
		Engine.Run(0.2f);
		Assert.Equal(Vector3.one, t.localScale);
		s.Play();
		Engine.Run(0.5f);
		Assert.Equal(new Vector3(2, 2, 2), t.localScale);
		Assert.Equal(Vector3.zero, t.localPosition);
		Engine.Run(0.6f);
		Assert.Equal(new Vector3(0, 4, 0), t.localPosition);
		Assert.True(done && s.destroyed);
	}

	[Fact]
	public void JellyButtonShrinksOnPressAndSpringsBackOnRelease()
	{
		var button = (GameObject)Object.Instantiate(Resources.Load("JellyButtonTween"));
		var jelly = button.GetComponent<JellyButtonTween>();
		var sprite = button.GetComponent<tk2dBaseSprite>();
		jelly.uiItem.SimulateDown();
		Engine.Run(1.5f);
		Assert.Equal(new Vector3(0.9f, 0.9f, 0.9f), sprite.scale);
		jelly.uiItem.SimulateUpClick();
		Engine.Run(1.5f);
		Assert.Equal(Vector3.one, sprite.scale);
	}

	public class Saved
	{
		public int count;
		public string Name { get; set; }
		public List<int> values = new List<int>();
		public Saved inner;
	}

	[Fact]
	public void JsonFxRoundTripsPublicFieldsAndPropertiesAndIgnoresUnknownMembers()
	{
		var text = JsonWriter.Serialize(new Saved { count = 3, Name = "a\tb", values = { 1, 2 }, inner = new Saved { count = 7 } });
		Assert.DoesNotContain("\n", text);
		var back = JsonReader.Deserialize<Saved>(text.Replace("{\"count\":3", "{\"extra\":true,\"count\":3"));
		Assert.Equal(3, back.count);
		Assert.Equal("a\tb", back.Name);
		Assert.Equal(new List<int> { 1, 2 }, back.values);
		Assert.Equal(7, back.inner.count);
	}
}
