/*
 * Checks that ClientProtocolDispatcher.Dispatch routes each client-bound protocol to the handler
 * of its own class. It creates an instance of every M2C_ and A2C_ protocol class, plus
 * MultipleProtocol, by reflection, dispatches each one, and expects exactly the six overridden
 * handlers to have fired, each with its own ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
	public class ClientProtocolDispatcherTests
	{
		/// <summary>
		/// Each override records the ID of the protocol it received. A message routed to the wrong
		/// handler would show up as a wrong or extra entry in Handled.
		/// </summary>
		class Probe : ClientProtocolDispatcher
		{
			public readonly List<ProtocolID> Handled = new List<ProtocolID>();

			protected override void HandleM2C_RequestPoolDrawData(M2C_RequestPoolDrawData protocol) { Handled.Add(protocol.ID); }
			protected override void HandleM2C_RequestIabShopData(M2C_RequestIabShopData protocol) { Handled.Add(protocol.ID); }
			protected override void HandleM2C_QuestFinishByParners(M2C_QuestFinishByParners protocol) { Handled.Add(protocol.ID); }
			protected override void HandleM2C_RequestMessageLog(M2C_RequestMessageLog protocol) { Handled.Add(protocol.ID); }
			protected override void HandleM2C_UpdateEquipSkillReplace(M2C_UpdateEquipSkillReplace protocol) { Handled.Add(protocol.ID); }
			protected override void HandleM2C_AccountLock(M2C_AccountLock protocol) { Handled.Add(protocol.ID); }
		}

		[Fact]
		public void EveryClientBoundProtocolReachesTheHandlerOfItsOwnClass()
		{
			// The dispatcher is a component, so it needs a GameObject to live on.
			var probe = new GameObject("NetworkTask").AddComponent<Probe>();
			var assembly = typeof(ProtocolBase).Assembly;
			int dispatched = 0;
			foreach (ProtocolID id in Enum.GetValues(typeof(ProtocolID)))
			{
				string name = id.ToString();
				if (!name.StartsWith("M2C_") && !name.StartsWith("A2C_") && id != ProtocolID.MultipleProtocol)
					continue;
				// An enum value with no class of the same name in the protocols namespace is
				// skipped.
				Type type = assembly.GetType("TELRELIN.Network.Protocols." + name);
				if (type == null)
					continue;
				probe.Dispatch((ProtocolBase)Activator.CreateInstance(type));
				dispatched++;
			}

			// The lower bound stops the test from passing when the loop dispatched almost nothing.
			Assert.True(dispatched > 180);
			Assert.Equal(new[]
			{
				ProtocolID.M2C_AccountLock, ProtocolID.M2C_QuestFinishByParners, ProtocolID.M2C_RequestIabShopData,
				ProtocolID.M2C_RequestMessageLog, ProtocolID.M2C_RequestPoolDrawData, ProtocolID.M2C_UpdateEquipSkillReplace,
			}.OrderBy(i => i.ToString()), probe.Handled.OrderBy(i => i.ToString()));
		}
	}
}
