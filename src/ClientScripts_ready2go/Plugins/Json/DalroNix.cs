/*
 * Declares two enums: a choice between double and single float size, and the six kinds a JSON
 * value may take.
 */
using System;

namespace DalroNix
{
	public enum FloatSize
	{
		Double,
		Single
	}

	public enum JObjectKind

	{
		Object,
		Array,
		String,
		Number,
		Boolean,
		Null
	}
}
