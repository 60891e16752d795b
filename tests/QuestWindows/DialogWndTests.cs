using System.Linq;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.QuestWindows
{
	/// <summary>
	/// The NPC dialog: a dialog event shows the talker's line with the player's name put in; the next tap runs the
	/// next event, an option event, which waits for the player's choice and sends it.
	/// </summary>
	[Collection("GameSettings")]
	public class DialogWndTests
	{
		[Fact]
		public void ADialogLineThenAnOptionWhoseChoiceIsSent()
		{
			// Both rows share id 5: a dialog line, then an option with two choices.
			SettingXml.Load(("event_base", string.Format("<event_base>" +
				"<event_base id=\"5\" type=\"{0}\" pparam1=\"Maid\" pparam2=\"Welcome, %pn\"/>" +
				"<event_base id=\"5\" type=\"{1}\" pparam1=\"Maid\" pparam2=\"Which one?\" pparam3=\"Sword\" pparam4=\"Shield\"/>" +
				"</event_base>", (int)_EVENT_.Type.Dialog, (int)_EVENT_.Type.Option)));
			using (var scene = new WindowScene(mainScreen: false))
			{
				// The dialog ids are 5 << 8 = 1280 and 1281, the group above the low byte.
				scene.Receive(new M2C_Dialog { start_group = 5, dialogs = new[] { 5u << 8, (5u << 8) + 1 } });
				scene.Frames(2);
				DialogWnd wnd = DialogWnd.g_Instance;
				DialogObj Line(int i) => wnd.m_CachedDialogObj.transform.parent.GetComponentsInChildren<DialogObj>().ElementAt(i);

				// %pn is replaced with the new player's name.
				Assert.Equal("Welcome, Hero", Line(0).m_TalkerContent.text);
				Assert.Equal("Maid", Line(0).m_TalkerNameL.text);
				Assert.False(wnd.m_OptionFrame.activeSelf);

				WindowScene.Click(wnd, "Next");
				scene.Frames(2);
				Assert.Equal("Which one?", Line(1).m_TalkerContent.text);
				Assert.True(wnd.m_OptionFrame.activeSelf);
				GameObject[] options = wnd.m_CachedOption.transform.parent.GetComponentsInChildren<UIButtonMessage>().Select(b => b.gameObject).ToArray();
				Assert.Equal(new[] { "Sword", "Shield" }, options.Select(o => o.GetComponentInChildren<UILabel>().text));

				WindowScene.Click(wnd, "Next"); // an option waits for a choice
				Assert.True(wnd.m_OptionFrame.activeSelf);
				WindowScene.Click(options[1]);
				C2M_Option chosen = Assert.Single(scene.Sent<C2M_Option>());
				// Choices are numbered from 1, so the second button sends 2.
				Assert.Equal((5u, (byte)2), (chosen.start_group, chosen.option));
			}
		}
	}
}
