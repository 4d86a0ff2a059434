/*
 * Every frame, in the editor as well as in play, copies each entry's gradient onto the
 * color-over-lifetime module of every particle system listed in that entry.
 */
using UnityEngine;

[ExecuteInEditMode]
public class particleColorChanger : MonoBehaviour
{
    [System.Serializable]
    public class colorChange
    {
        public string Name;
        public ParticleSystem[] colored_ParticleSystem;
        public Gradient customer_Gradient;
    }

    public colorChange[] colorChangeList;


    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < colorChangeList.Length; i++)
        {
            for (int j = 0; j < colorChangeList[i].colored_ParticleSystem.Length; j++)
            {
                // The module is a struct that refers to the particle system, so setting color on
                // this local copy still changes the system.
                ParticleSystem.ColorOverLifetimeModule colorOverLifetime = colorChangeList[i].colored_ParticleSystem[j].colorOverLifetime;
                colorOverLifetime.color = colorChangeList[i].customer_Gradient;
            }
        }
    }

}
