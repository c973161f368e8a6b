/*
 * Checks framework pieces without the game flow: messages sent through a static type, registration
 * tied to a live StaticBehaviour, JSON round trips of data collections and references through
 * Files.FromJSON, and Clamper bounds. Listener records each message it receives, Payer gives fixed
 * answers for computing prices, and Sender registers a component under StaticType.Tips.
 */
using System.Collections.Generic;
using System.Linq;
using CyreLor;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FrameworkTests : Start
	{
		class Listener : ISubscriber
		{
			/// <summary>
			/// Keeps every message in order, so a duplicate delivery would show as an extra entry.
			/// </summary>
			public readonly List<Message> received = new List<Message>();
			public string Description { get; set; }
			public void Reaction(Message message, params object[] parameters) => received.Add(message);
		}

		class Payer : IPayer
		{
			/// <summary>
			/// Reports a dependence of 1 for any reference and no data collections, so prices are
			/// computed from a fixed input.
			/// </summary>
			public long GetDependence(ReferenceType dependenceReferenceType, string dependenceReferenceId) => 1;
			public T GetDatas<T>(ReferenceType type) where T : DataCollection => null;
		}

		class Sender : StaticBehaviour
		{
			public override StaticType StaticType => StaticType.Tips;
		}

		[Fact]
		public void A_message_sent_through_a_static_type_reaches_its_subscribers_until_removed()
		{
			new GameObject("tips").AddComponent<Sender>();
			var listener = new Listener();

			StaticType.Tips.AddSubscriber(listener);
			// The listener is added twice but must receive GetTip only once, and nothing after it
			// is removed.
			StaticType.Tips.AddSubscriber(listener);
			StaticType.Tips.Event(Message.GetTip);
			StaticType.Tips.RemoveSubscriber(listener);
			StaticType.Tips.Event(Message.SendTip);

			Assert.Equal(new List<Message> { Message.GetTip }, listener.received);
		}

		[Fact]
		public void A_destroyed_static_is_no_longer_registered()
		{
			var go = new GameObject("tips");
			go.AddComponent<Sender>();
			Assert.True(StaticType.Tips.Exists());

			Object.Destroy(go);
			// Destroy takes effect at the end of the frame, so a frame has to run before the
			// static is gone.
			Engine.Frame();

			Assert.False(StaticType.Tips.Exists());
			// Reaction on a static that no longer exists must not throw.
			StaticType.Tips.Reaction(Message.GetTip);
		}

		[Fact]
		public void A_data_collection_serialized_and_loaded_back_keeps_its_values()
		{
			var saved = new DataLongs();
			saved.Load(new Dictionary<string, object>
			{
				["items"] = new List<object>
				{
					new Dictionary<string, object> { ["id"] = "0", ["referenceId"] = "longs.daily", ["value"] = 3L },
				}
			});
			// The loaded value 3 plus the increment of 2 must come back as 5 after the round trip.
			saved.GetItem<DataLong>("longs.daily").Increment(2);

			var json = JsonConvert.SerializeObject(saved.Serialize());
			var loaded = new DataLongs();
			loaded.Load(new GameObject("files").AddComponent<Files>().FromJSON(json));

			Assert.Equal(5L, loaded.GetItem<DataLong>("longs.daily").Value);
		}

		[Fact]
		public void References_serialized_and_loaded_back_keep_their_price_kinds_amounts_and_quest_flags()
		{
			var files = new GameObject("files").AddComponent<Files>();
			var prices = new ReferencePrices();
			prices.Deserealize(new Dictionary<string, object>
			{
				["items"] = new List<object>
				{
					new Dictionary<string, object> { ["id"] = "table", ["priceType"] = "price.resource.table", ["amounts"] = new List<object> { 10L, 20L, 30L } },
					new Dictionary<string, object> { ["id"] = "progression", ["priceType"] = "price.resource.geometryProgression", ["amount"] = 100.0, ["q"] = 2.0 },
				}
			});
			var loaded = new ReferencePrices();
			loaded.Deserealize(files.FromJSON(JsonConvert.SerializeObject(prices.Serialize())));

			// The expected 20 and 200 are the amounts the table and the geometric progression give
			// for the dependence of 1 reported by Payer.
			Assert.Equal(new[] { 20.0, 200.0 }, loaded.Items.Select(price => ((ReferencePrice)price).GetAmount(new Payer())));

			var quest = new ReferenceQuestRating(new Dictionary<string, object> { ["id"] = "rating", ["name"] = "rating", ["lowerBetter"] = true });
			// The lowerBetter flag must survive serialization and loading.
			Assert.True(new ReferenceQuestRating(files.FromJSON(JsonConvert.SerializeObject(quest.Serialize()))).LowerBetter);
		}

		[Fact]
		public void A_clamper_keeps_its_bounds()
		{
			// Plus clamps the value: adding 20 stops at 10 and subtracting 30 stops at 0; Peaked
			// is false until Refresh is called, and with the arguments 0, 5 and 10 Percent is 0.5.
			var clamper = new Clamper(0f, 5f, 10f);

			clamper.Plus(20f);
			Assert.Equal(10f, clamper.current);
			clamper.Plus(-30f);
			Assert.Equal(0f, clamper.current);
			Assert.False(clamper.Peaked);
			clamper.Refresh();
			Assert.True(clamper.Peaked);
			Assert.Equal(0.5f, new Clamper(0f, 5f, 10f).Percent);
		}
	}
}
