/*
 * Serializable kinds of item: credit, life, revive, time and immortality.
 */
using System;

[Serializable]
public enum ItemTypes {
	CREDIT,
	LIFE,
	REVIVE,
	TIME,
	IMMORTALITY
}
