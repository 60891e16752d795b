/*
 * Builds a row of five hotkey slot buttons under a grid and keeps them in step with the player's
 * hotkey set. Start and OnBtnHotkeyReset both read equipment set 0xC0 (192 in decimal) and key the
 * hotkeys of its current switch set by cIndex. MakeButtonHotkey creates the buttons,
 * UpdateButtonHotkey rebuilds them, and the two display methods refresh them in place.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game.Client;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Network;
using TELRELIN.Game.ItemSystem;
public class NodeHotkeyPanel : MonoBehaviour
{
	public NodeEqpSlot[] m_ButtonHotkeys = new NodeEqpSlot[5];
	public IDictionary<byte, DB_HOTKEY_DATA> m_HotkeyDataNew;
	public UIGrid m_GridHotkey;
	/// <summary>
	/// Must be 0–4 before UpdateOneHotkeyDisplay runs, because it indexes m_ButtonHotkeys directly
	/// and any other value throws.
	/// </summary>
	public int ButtonBeTap { private get; set; }
	public static NodeHotkeyPanel Create(GameObject p) {
		NodeHotkeyPanel	panel = DataLoadManager.Instance.LoadUI<NodeHotkeyPanel>("CalraRio/ItemWnd/Components/NodeHotkeyPanel");
		// The panel is parented to p and placed at p's world position.
		panel.transform.parent = p.gameObject.transform;
		panel.transform.position = p.gameObject.transform.position;
		return panel;
	}
	void Start() {
		DB_EQPSET_DATA eqpSet = PlayerParams.Instance.EquipManager.GetEqpset(0xC0);
		// ToDictionary throws if two hotkeys share a cIndex, so each index within a set must be
		// unique.
		m_HotkeyDataNew = eqpSet.GetHotkeysInSet(eqpSet.CurrentSwitchSet).ToDictionary(d => d.cIndex);
		MakeButtonHotkey();
	}
	public void UpdateButtonHotkey() {
		foreach (NodeEqpSlot button in m_ButtonHotkeys) {
			if (null != button)
				Destroy(button.gameObject);
		}
		MakeButtonHotkey();
	}
	private void MakeButtonHotkey() {
		for (int i = 0; i < 5; ++i) {
			// The hotkey number passed is 1-based (1–5), while the array index is 0-based. The
			// zero-padded name, for example "00003" for i = 3, keeps name order equal to numeric
			// order.
			NodeEqpSlot	button	= NodeEqpSlot.CreateHotkey(m_GridHotkey, i + 1);
			button.name = i.ToString("D5"); // for Andriod sort
			m_ButtonHotkeys[i] = button;
		}
		m_GridHotkey.repositionNow = true;
	}
	public void UpdateOneHotkeyDisplay() {
		NodeEqpSlot	button = m_ButtonHotkeys[ButtonBeTap];
		if (null != button) {
			button.m_Prohibit.gameObject.SetActive(false);
			button.UpdateDisplay();
		}
	}
	/// <summary>
	/// Refreshes each slot from its own id, whereas UpdateOneHotkeyDisplay calls UpdateDisplay.
	/// Both hide the prohibit marker first.
	/// </summary>
	public void UpdateHotkeyDisplay() {
		foreach (NodeEqpSlot button in m_ButtonHotkeys) {
			if (null != button) {
				button.m_Prohibit.gameObject.SetActive(false);
				button.UpdateItemBasedOnSelfId();
			}
		}
	}
	public void OnBtnHotkeyReset() {
		DB_EQPSET_DATA eqpSet = PlayerParams.Instance.EquipManager.GetEqpset(192);
		m_HotkeyDataNew = eqpSet.GetHotkeysInSet(eqpSet.CurrentSwitchSet).ToDictionary(d => d.cIndex);
		UpdateHotkeyDisplay();
	}
	public void OnBtnHotkeySuggest() {
	}
	public void OnBtnHotkeySet() {
		OnBtnHotkeyReset();
	}
}
