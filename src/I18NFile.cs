/*
 * Wraps a string-to-string dictionary, null until assigned, in an assembly-internal struct.
 */
using System.Collections.Generic;

internal struct I18NFile
{
	public Dictionary<string, string> data;
}
