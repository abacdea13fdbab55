/*
 * Incognito is a disguised bug. On its first tap it plays its Tapped animation and spawns the bug
 * type chosen by SetType at its own position, passing loot on if it has any. Spawn removes the
 * disguise.
 */
using UnityEngine;
using System.Linq;

public class Incognito : SmallBug 
{
	public GameObject[] bugs;

    private GameObject bugToSpawn;

    private bool tapped;

    public override void OnTapUnpausedAction()
    {
        if (animator && !tapped)
        {
	        // A Colorado spawn first needs ColoradoBucket set up.
	        if (bugToSpawn.name == "Colorado")
                ColoradoBucket.Instance.Setup(1);

            animator.SetBool("Tapped", true);
            tapped = true;
            Audio.SoundManager.Singleton.PlaySoundAndForget("Hit");

            GameObject newBug = Helper.InstantiateBug(bugToSpawn, this.transform.position, this.transform.rotation, false);
            SortingOrder = nextSortingOrder;

            if (withLoot)
                newBug.SendMessage("SetLoot");


        }
    }   
    
    public void Spawn()
    {
        RemoveSelf();
    }

    public void SetType(string type)
    {
        // Enumerable.First throws if no prefab has this name, so type must match one entry in
        // bugs.
        bugToSpawn = bugs.Where(b => b.name == type).First();
    }
}
