/*
 * Declares an instance method a whose body is empty.
 */
using UnityEngine;

public class myFunctions {
	public void a() {
	}
}
