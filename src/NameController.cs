/*
 * Keeps one display name per actor, drawn from a "nicknames" text resource with one name per line,
 * which is loaded once and cached. Init builds the single instance and chooses names for n actors.
 * GetActorName returns a name by 1-based actor number and replaces a non-player's name with a new
 * random one after each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NameController {

	string[] actorNames_;
	HashSet<int> selectedIndexes_;
	static NameController inst_;

	public static string[] nicknames_ = null;

	NameController(int n) {
		GetNicknames();
		actorNames_ = GenerateNames(n);
	}

	public static void Init(int n) {
		inst_ = new NameController(n);
	}

	public static void Clean() {
		inst_ = null;
	}

	public static NameController Inst() {
		return inst_;
	}

	public string GetActorName(int actor) {
		string ret = actorNames_[actor - 1];

		// Player 1's name is always the same
		if (actor != OID.MainPlayer) {
			actorNames_[actor - 1] = NextRandomName();
		}

		return ret;
	}

	/// <summary>
	/// Skips names chosen at Init, but replacement names are not recorded, so two actors can later
	/// get the same one.
	/// </summary>
	string NextRandomName() {
		while (true) {
			int index = UnityEngine.Random.Range(0, nicknames_.Length);
			if (!selectedIndexes_.Contains(index))
				return nicknames_[index];
		}
	}

	/// <summary>
	/// The loop ends only after count distinct indexes are collected. Names come out in the set's
	/// enumeration order, and slot 0 takes the player's nickname when one is set.
	/// </summary>
	public string[] GenerateNames(int count) {
		int size = nicknames_.Length - 1;
		selectedIndexes_ = new HashSet<int>();

		while (selectedIndexes_.Count < count) {
			selectedIndexes_.Add(UnityEngine.Random.Range(0, size + 1));
		}

		string[] ret = new string[count];
		int i = 0;
		foreach (int index in selectedIndexes_) {
			ret[i++] = nicknames_[index];
		}

		if (PlayerManager.Inst.NickName != null) {
			ret[0] = PlayerManager.Inst.NickName;
		}

		return ret;
	}

	public static string[] GetNicknames() {
		if (nicknames_ == null) {
			TextAsset lb = Resources.Load<TextAsset>("nicknames");
			nicknames_ = lb.text.Split(new char[]{'\n'});
		}

		return nicknames_;
	}
}
