/*
 * Heap element contract: comparable items that also track their own heap position.
 */
using System;

public interface IHeapItem<T> : IComparable<T> {
	int heapIndex {
		get;
		set;
	}
}
