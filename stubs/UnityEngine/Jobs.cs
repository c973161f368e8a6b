// Stand-in for Unity's job system and native containers (Unity.Jobs, Unity.Collections): a job is a plain struct, a
// native array a managed array; nothing runs on other threads.
using System;

namespace Unity.Jobs
{
	public interface IJobParallelFor
	{
		void Execute(int index);
	}
}

namespace Unity.Collections
{
	/// <summary>Marks a job's field as only read.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
	public sealed class ReadOnlyAttribute : Attribute { }

	public struct NativeArray<T> where T : struct
	{
#pragma warning disable CS0649 // The games only index the arrays handed to their jobs; none is made here.
		T[] items;
#pragma warning restore CS0649

		public T this[int index] { get => items[index]; set => items[index] = value; }
	}
}
