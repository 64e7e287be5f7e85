/*
 * Mutable wrapper holding a single integer ID set at construction.
 */
using UnityEngine;

public class IdHolder
{
    public int Id;

    public IdHolder(int i) {
        Id = i;
    }
}
