/*
 * Each frame, activates only when the list is non-empty and every listed object reads as
 * activated. GetResultString formats each object's name and reading, one per line.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BugAcademy
{
    public class LogicalAndActivator : Activator
    {
        public List<ActiveObject> activeObjects;
    
    	void Update()
    	{
    		Activate(GetResult());
    	}
    
    	bool GetResult()
    	{
            // No object, don't activate
            if (activeObjects.Count == 0)
            {
                return false;
            }
    
    		foreach (ActiveObject ao in activeObjects)
    		{
    			// Returns at the first object that is not activated.
    			if (!ao.IsActivated())
    			{
    				return false;
    			}
    		}
    
    		return true;
    	}
    
    	string GetResultString()
    	{
    		string s = string.Empty;
    		foreach (ActiveObject ao in activeObjects)
    		{
    			s += ao.name + " - " + ao.IsActivated() + "\n";
    		}
    		return s;
    	}
    }
}
