/*
 * Empty generic type that pairs a storable type with the IO class meant to store it.
 */
using UnityEngine;

public class Storage<S,T> where S: IStorable where T: IStorageIO<S>
{
}
