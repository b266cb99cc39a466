/*
 * Returns the node at a zero-based index by walking from First.
 */
using System.Collections.Generic;

public static class LinkedListExtensions
{
	public static LinkedListNode<T> Get<T>(this LinkedList<T> list, int index)
	{
		LinkedListNode<T> node = list.First;
		for(int i = 0; i < index; i++)
			node = node.Next;
		return node;
	}
}
