/*
 * A general tree whose nodes hold untyped data and an ArrayList of children, which must all be
 * TreeNode instances because both walks cast each child. Traverse visits a node before its
 * children. Contains searches depth-first, compares with Equals, and treats a null argument as
 * matching a node whose data is null.
 */
using UnityEngine;
using System.Collections;
using System;

public class TreeNode 
{
    public object data;
    public ArrayList children;

    public TreeNode(object data)
    {
        this.data = data;
        children = new ArrayList();
    }

    public void Traverse(Action<object> visitor)
    {
        visitor(data);
        foreach (object o in children)
        {
            ((TreeNode)o).Traverse(visitor);
        }
    }

    public bool Contains(object obj)
    {
        if (obj == null)
        {
            if (data == null)
            {
                return true;
            }
        }
        else
        {
            if (obj.Equals(data))
            {
                return true;
            }
        }
        foreach (object o in children)
        {
            if (((TreeNode)o).Contains(obj)) return true;
        }

        return false;
    }
}
