/*
 * Each test registers callbacks that record what they hear, broadcasts, then compares the record.
 * The constructor resets the engine and clears every listener before each fact, so no registration
 * carries over from an earlier test. The level-load test points the engine at a throwaway content
 * folder holding one empty scene and restores the old path afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The event bus the screens and the network replies talk through: listeners of a name hear its
// broadcasts with their arguments, and a level load drops them all (MessengerHelper).
[Collection("Engine")]
public class MessengerTests
{
	public MessengerTests()
	{
		Engine.Reset();
		Messenger.Cleanup();
	}

	[Fact]
	public void BroadcastReachesEveryListenerOfTheNameWithItsArguments()
	{
		List<string> heard = new List<string>();
		Callback<string> first = s => heard.Add("first " + s);
		Callback<string> second = s => heard.Add("second " + s);
		Messenger.AddListener<string>("ACCEPT_MAIL", first);
		Messenger.AddListener<string>("ACCEPT_MAIL", second);
		// A second name with two type arguments shows that broadcasts are kept apart by name and
		// carry both values.
		Messenger.AddListener<WinDefine.GoalType, int>("refrshGoalCount", (g, n) => heard.Add(g + " " + n));

		Messenger.Broadcast<string>("ACCEPT_MAIL", "m1");
		Messenger.RemoveListener<string>("ACCEPT_MAIL", first);
		Messenger.Broadcast<string>("ACCEPT_MAIL", "m2");
		Messenger.Broadcast<WinDefine.GoalType, int>("refrshGoalCount", WinDefine.GoalType.RING, 3);

		// Both listeners hear m1 in the order they were added; after first is removed only second
		// hears m2; the two-argument broadcast arrives as "RING 3".
		Assert.Equal(new[] { "first m1", "second m1", "second m2", "RING 3" }, heard);
	}

	[Fact]
	public void BroadcastWithoutListenersAndRemovingAnAbsentListenerDoNothing()
	{
		Callback handler = () => { };
		// The test passes only by not throwing: broadcasting to a name nobody listens to must be a
		// no-op.
		Messenger.Broadcast("InitComplete");
		Messenger.Broadcast<int>("DownloadPercent", 100);
		Messenger.RemoveListener("EpisodeOpen", handler);
		Messenger.AddListener("EpisodeOpen", handler);
		Messenger.RemoveListener("EpisodeOpen", handler);
		// The handler is already gone, so this removal, like the one before any was added, must do
		// nothing.
		Messenger.RemoveListener("EpisodeOpen", handler);
		Messenger.Broadcast("EpisodeOpen");
	}

	[Fact]
	public void LoadingALevelDropsEveryListener()
	{
		// A Guid in the folder name keeps each run's scene folder apart.
		string content = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "h5-messenger-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(System.IO.Path.Combine(content, "Scenes"));
		File.WriteAllText(System.IO.Path.Combine(content, "Scenes", "Empty.scene"), "# nothing\n");
		string oldContent = Engine.ContentPath;
		Engine.ContentPath = content;
		try
		{
			int heard = 0;
			Messenger.AddListener("FINISH_GAME", () => heard++);
			Messenger.Broadcast("FINISH_GAME");

			// The load drops the listener, so this broadcast leaves heard at 1.
			Engine.LoadScene("Empty");
			Messenger.Broadcast("FINISH_GAME");

			// This listener is dropped by the second load too, so its 10 never counts and heard
			// ends at 1.
			Messenger.AddListener("FINISH_GAME", () => heard += 10);
			Engine.LoadScene("Empty");
			Messenger.Broadcast("FINISH_GAME");

			Assert.Equal(1, heard);
		}
		finally
		{
			// Restored in finally so later tests get the original content path even when an
			// assertion fails.
			Engine.ContentPath = oldContent;
			Directory.Delete(content, true);
		}
	}
}
