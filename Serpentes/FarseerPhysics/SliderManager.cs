using Microsoft.Xna.Framework;
using System;
using System.Collections;

namespace FarseerPhysics
{
    class SliderManager
    {
	    // ArrayList of Slider
	    private ArrayList _sliderArray;	

	    // Index of the current slider
	    private int _index = -1;

	    public SliderManager()
	    {
		    _sliderArray = new ArrayList();
	    }

	    //Méthode appelée tout au long du jeu
	    public void Update(GameTime gameTime)
	    {
		    foreach (Slider slider in _sliderArray)
		    {
			    slider.Update(gameTime);
		    }
	    }

	    //Ajoute un Slider à notre liste de slider
	    public void AddSlider(Slider s)
	    {
		    _index++;
		    _sliderArray.Add(s);
	    }

	    //Ajoute une position au slider
	    public void AddPositionToSlider(Vector2 position,float vitesse)
	    {	
		    ((Slider)_sliderArray[_index]).AddPosition(position,vitesse);
	    }

    }//End SliderManager
}//End FarseerPhysics
