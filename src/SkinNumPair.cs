/*
 * Serializable pairing of a data_skin_element with an ObscuredDouble amount; the parameterless
 * constructor sets null and zero.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class SkinNumPair {
    public data_skin_element element;
    public ObscuredDouble num;

	public SkinNumPair() {
		element = null;
		num = 0;
	}
    public SkinNumPair(data_skin_element element, double num) {
		this.element = element;
		this.num = num;
	}
}
