/*
 * Serializable comparison operators: greater, greater-or-equal, less, less-or-equal and equal.
 */
using System;

[Serializable]
public enum Function {
	GREATER,
	GREATEREQUAL,
	LESS,
	LESSEQUAL,
	EQUAL
}
