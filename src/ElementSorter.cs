/*
 * Orders Element2D objects by ascending depth; null entries sort after all non-null ones, and two
 * nulls compare equal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StickyUtils;
using System;

class ElementSorter : IComparer<Element2D>
{
    public int Compare( Element2D ae, Element2D be )
    {
        if ( ae == null && be == null )
        	return 0;
        
        if ( ae == null )
        	return 1;
        
        if ( be == null )
        	return -1;

		return ae.depth.CompareTo(be.depth);
    }
}
