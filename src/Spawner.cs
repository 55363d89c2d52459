/*
 * Object pool of clones of original. Setup runs once, from Awake or from an earlier direct call.
 * It hides original under this spawner and stores this spawner in it so clones copy the reference,
 * then prebuilds amount retired clones. Spawn pops the last pooled clone, or instantiates a new
 * one with a warning when the pool is empty, and calls Init. Retire returns an object to the pool.
 * Spawn<T> throws a cast error if the pooled object is not a T.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : BaseClass {
    public Spawnable original;

    public int amount = 50;
    public List<Spawnable> list = new List<Spawnable>();
    public bool initialized;

    void Awake() {
        Setup();
    }
    public void Setup() {
        if(original == null || initialized) {
            return;
        }

        original.spawner = this;
        original.gc.SetActive(false);
        original.tc.parent = tc;

        for(int i = 0; i < amount; i++) {
            Spawnable spawnable = (Spawnable) Object.Instantiate(original);
            spawnable.Retire();
            list.Add(spawnable);
        }

        initialized = true;
    }

    public Spawnable Spawn() {
        return Spawn<Spawnable>();
    }
    public T Spawn<T>() where T : Spawnable {
        T spawnable;
        int count = list.Count;
        if(count > 0) {
            spawnable = (T) list[count - 1];
            list.RemoveAt(count - 1);
        } else {
            Debug.LogWarning("INSTANTIATING " + original.name);
            spawnable = (T) Object.Instantiate(original);
        }

        spawnable.Init();

        return spawnable;
    }
    public void Retire(Spawnable o) {
        o.Retire();

        list.Add(o);
    }
}
