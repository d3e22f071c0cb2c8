/*
 * Produces repeatable smooth heights for 2D points by summing octaves of value noise. GetHeight
 * scales the coordinates and the result, Total adds octaves, and GetValue smooths and blends
 * lattice values from Noise using Interpolate. All octaves share the persistence, frequency,
 * octaves and randomseed fields, so Set or the inspector must fill them before heights are read.
 */
using UnityEngine;

public class PerlinNoise : MonoBehaviour {

    public double persistence;
    public double frequency;
    public double amplitude;
    public int octaves;
    public int randomseed;
    
    // Zoom Factor for Experimentation
    public double scale = 1;
    
    private PerlinNoise(double _persistence, double _frequency, double _amplitude, int _octaves, int _randomseed)
    {
           persistence = _persistence;
           frequency = _frequency;
           amplitude = _amplitude;
           octaves = _octaves;
           randomseed = 2 + _randomseed * _randomseed;
    }

    public void Set(double _persistence, double _frequency, double _amplitude, int _octaves, int _randomseed)
    {
        persistence = _persistence;
        frequency = _frequency;
        amplitude = _amplitude;
        octaves = _octaves;
        // The seed is squared and then offset by 2, so seeds 3 and -3 both give 11. It is added to
        // every sampled coordinate, which shifts the whole field.
        randomseed = 2 + _randomseed * _randomseed;
    }
    
    //Get Height Value for x and z (y)
    public double GetHeight(double x,double y)
    {
        return amplitude * Total(x / scale, y / scale);
    }

    public double Total(double i, double j)
    {
        //properties of one octave (changing each loop)
        double t = 0.0d;
        double _amplitude = 1;
        double freq = frequency;
        
        // Octave k is weighted by persistence^k and sampled at frequency·2^k. For example,
        // persistence 0.5, frequency 1 and 3 octaves give weights 1, 0.5 and 0.25 at frequencies
        // 1, 2 and 4. With zero octaves the result is 0.
        for(int k=0;k<octaves;k++)
        {
            // j is passed as GetValue's x and i as its y, so the two axes swap roles here.
            t += GetValue(j * freq + randomseed, i * freq + randomseed) * _amplitude;
            _amplitude *= persistence;
            freq *= 2;
        }
        
        return t;
    }

    public double GetValue(double x, double y)
    {
        //setup
        x /= scale;
        y /= scale;
        
        //heights of (x,y) and the 8 adjactent integer coordinates (others are : f*f binary number)
        //Center
        int Xint = (int)x;
        // The cast truncates toward zero, so x = -0.5 gives cell 0 and fraction -0.5, not cell -1
        // and fraction 0.5.
        int Yint = (int)y;
        
        //Fraction
        double Xfrac = x - Xint;
        double Yfrac = y - Yint;
        
        //noise values
        double n01 = Noise(Xint - 1, Yint - 1);
        // These sixteen samples cover the 4×4 lattice block from cell-1 to cell+2, which is what
        // the four smoothed corners need.
        double n02 = Noise(Xint + 1, Yint - 1);
        double n03 = Noise(Xint - 1, Yint + 1);
        double n04 = Noise(Xint + 1, Yint + 1);
        double n11 = Noise(Xint - 1, Yint);
        double n12 = Noise(Xint + 1, Yint);
        double n21 = Noise(Xint, Yint - 1);
        double n22 = Noise(Xint, Yint + 1);
        double n31 = Noise(Xint, Yint);
        
        double n05 = Noise(Xint + 2, Yint - 1);
        double n06 = Noise(Xint + 2, Yint + 1);
        double n07 = Noise(Xint + 2, Yint);
        
        double n08 = Noise(Xint - 1, Yint + 2);
        double n09 = Noise(Xint + 1, Yint + 2);
        double n32 = Noise(Xint, Yint + 2);
        
        double n33 = Noise(Xint + 2, Yint + 2);
        
        //smooth noise
        double in1 = 0.0625 * (n01 + n02 + n03 + n04) + 0.125 * (n11 + n12 + n21 + n22) + 0.25 * (n31); //center
        // Each corner takes 1/4 of its own value, 1/8 of each edge neighbour and 1/16 of each
        // diagonal. The weights sum to 1, so smoothing keeps the value range.
        double in2 = 0.0625 * (n21 + n05 + n22 + n06) + 0.125 * (n31 + n07 + n02 + n04) + 0.25 * (n12); //right
        double in3 = 0.0625 * (n11 + n12 + n08 + n09) + 0.125 * (n03 + n04 + n31 + n32) + 0.25 * (n22); //down
        double in4 = 0.0625 * (n31 + n07 + n32 + n33) + 0.125 * (n22 + n06 + n12 + n09) + 0.25 * (n04); //downRight
        
        //mix of four noises
        double i1 = Interpolate(in1, in2, Xfrac);
        double i2 = Interpolate(in3, in4, Xfrac);
        
        return Interpolate(i1, i2, Yfrac);
    }

    public double Interpolate(double x, double y, double a)
    {
        // fac1 and fac2 apply 3t²−2t³ to 1−a and to a, and they always sum to 1. So a = 0 returns
        // x, a = 1 returns y, and a = 0.5 weights each by 0.5.
        double negA = 1.0 - a;
        double negASqr = negA * negA;
        double fac1 = 3.0 * (negASqr) - 2.0 * (negASqr * negA);
        double aSqr = a * a;
        double fac2 = 3.0 * aSqr - 2.0 * (aSqr * a);
        
        return x * fac1 + y * fac2; //add the weighted factors
    }
    
    //Noise Function
    public double Noise(int x, int y)
    {
        int n = x + y * 57;
        n = (n << 13) ^ n;
        // Integer overflow wraps in the default unchecked context, and the mask clears the sign
        // bit so t is never negative. The same (x, y) always returns the same value.
        int t = (n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff;
        return 1.0 - t * 0.9313225746154785E-9;
    }
	
}
