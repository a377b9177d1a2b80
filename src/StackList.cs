/*
 * List used as a stack with index 0 as the top; Peek and Pop throw when empty.
 */
using System.Collections.Generic;

public class StackList<T> : List<T>
{
    public void Push(T obj)
    {
        Insert(0, obj);
    }

    public T Peek()
    {
        return this[0];
    }

    public T Pop()
    {
        T top = this[0];
        RemoveAt(0);
        return top;
    }
}
