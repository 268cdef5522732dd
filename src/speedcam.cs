/*
 * Plain record of one point: coordinates, type, speed, direction and ID.
 */
using System;


public class speedcam
{
    public double E;
    public double N;
    public int TYPE;
    public String ID="000000000000";
    public int SPEED;
    public int TYDIR;
    public int DIR;
    public speedcam()
    {
        
    }
    


}
