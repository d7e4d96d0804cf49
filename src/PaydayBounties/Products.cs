/*
 * Declares an empty Products class in the PaydayBounties namespace.
 */
using SDTM;
using UnityEngine;

namespace PaydayBounties {
    public class Products
    {
    }
}
