using UnityEngine;

// A box or a prop in one of the rows of GameControl2
public class RowItem : MonoBehaviour
{
    public int X;//column, 0 to 6
    public int Y;//row number
}
