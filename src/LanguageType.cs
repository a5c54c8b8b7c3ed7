/*
 * Lists the languages as integers, with English 0 and Chinese 1.
 */
using UnityEngine;

public enum LanguageType
{
	English = 0,
	Chinese = 1
}
