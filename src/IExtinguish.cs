/*
 * Contract for anything that can be extinguished by a given float amount.
 */
using UnityEngine;

namespace BugAcademy
{
    public interface IExtinguish
    {
        void Extinguish(float amount);
    }
}
