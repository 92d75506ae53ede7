/*
 * Models one snake head as a rectangular body and a small sensor circle, the mouth, hinged to it
 * at an offset. Both bodies share the same collision handlers: when the mouth touches a Pivot
 * while nothing is carried, the head becomes attachable and remembers that pivot, and separating
 * clears the flag. Other code reads this state through GetAttachable and GetCol and records
 * carrying through SetAttache. Hits from the main body post pain sounds chosen by relative speed,
 * at the position refreshed in Update. SetOuverte ties the jaw state to sound events and animation
 * frames, and the Draw methods render the sprite either in world space or as a fixed screen icon.
 */
using System.Linq;
using FarseerPhysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.SamplesFramework;
using FarseerPhysics.Dynamics.Contacts;
using WwiseSharp;

/// <summary>
/// Head of the snake
/// </summary>
public class Tete
{
    /// <summary>
    /// Body that contain the forme of the head and is used for play
    /// </summary>
	private Body structure;
    /// <summary>
    /// Represent mouth (bottom of the head fixtured to the head)
    /// Mouth is then upper and under to eat things
    /// </summary>
    private Body Bouche;
    /// <summary>
    /// Represent World
    /// </summary>
    private World _world;
    /// <summary>
    /// Represent the pivot
    /// </summary>
	private Pivot col;
    //Boost max mean when R2/L1 is pressed
    private bool boostMax = false;
    //Mean when the pliers is open or not
    private bool ouverte = true;
    // Game object token from Wwise. Used to play sound. Token come from engine
    private WwiseSharpGameObject g;
    //Struct to store Sound position
    private WwiseSharpSoundPosition p;
    //For the moment, attachable is beeing a pivot
    private bool attachable;
    //Attache mean when pliers attch an entity
    private bool attache;
    private Animation _animation;
    /// <summary>
    /// Compared with "iteteG" and "iteteD" to pick jaw events and the icon corner. It stays unset
    /// until SetId is called, so the head is then treated as the left one for jaw sounds and as the
    /// right one in DrawTete.
    /// </summary>
    private string id;
    //Used to define the scor of the snake
    private int score;
    //Permit to know if it's a normal snake
    private bool normal;

    /// <summary>
    /// These properties forward to the main body only; the mouth follows it through the joint.
    /// </summary>
    public Vector2 Position { get { return structure.Position; } set { structure.Position = value; } }
    public Vector2 LinearVelocity { get { return structure.LinearVelocity; } set { structure.LinearVelocity = value; } }
    public float Friction { get { return structure.Friction; } set { structure.Friction = value; } }
    public float Rotation { get { return structure.Rotation; } set { structure.Rotation = value; } }

    public int Score { get { return score; } set { score = value; } }

    /// <summary>
    /// Height (width) of the head
    /// </summary>
    private float hauteursegments = 0.5f;
    Microsoft.Xna.Framework.Graphics.SpriteFont font;

    public Tete(World w, FarseerPhysics.Loader loader, string textureName,WwiseSharpGameObject go)
    {
        // Initialisation des données varaibles dont nous auront besoin par la suite
        _world = w;
        g = go;
        // Holds the sound position; Update refreshes it and Collision sends it only when a pain
        // sound is posted.
        p = new WwiseSharpSoundPosition();
        // Creation de la structure de la tête
        structure = FarseerPhysics.Factories.BodyFactory.CreateRectangle(_world, hauteursegments * 3, hauteursegments * 2, 0.2f);
        
        // Creation de la bouche
        Bouche = FarseerPhysics.Factories.BodyFactory.CreateCircle(_world, 0.05f, 1.0f);

        // Definit nos corps en tant que non statiques
        structure.IsStatic = false;
        Bouche.IsStatic = false;

        // Define placement de la bouche dans un premier temps
        Bouche.Position += new Vector2(-0.3f,0.0f);
        // Définition du joint entre la structure de la tête et la bouche
        FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(_world, Bouche, structure, new Vector2(-0.3f, 0.0f));   
        structure.Position = new Vector2(0.0f, 0.0f);

        //Collision head->pivot
        Bouche.OnCollision += new OnCollisionEventHandler(Collision);
        // The mouth and the main body share these handlers, which tell the two apart by comparing
        // a.Body.
        Bouche.OnSeparation += new OnSeparationEventHandler(Separation);
        // Definit la Bouche en tant que capteur 
        Bouche.IsSensor = true;
        //Collision head->object
        structure.OnCollision += new OnCollisionEventHandler(Collision);
        structure.OnSeparation += new OnSeparationEventHandler(Separation);

        // Both carry flags start false, while ouverte starts true, so the first SetOuverte(false)
        // plays a close sound.
        attachable = false;
        attache = false;
        _animation = new Animation();
        // The animation starts at frame 0, and every SetOuverte call advances it by one frame.
        _animation.Initialize(textureName, loader, 0, false, new Vector2( float.NegativeInfinity,0));
    }

    /// <summary>
    /// Allows to detect when head or mouth collided
    /// </summary>
    /// <param name="a">First object in collision (head or mouth)</param>
    /// <param name="b">Second object in collision (not head or mouth)</param>
    /// <param name="c"></param>
    /// <returns></returns>
    public bool Collision(Fixture a, Fixture b, Contact c)
    {
        
        // Collision bouche -> pivot : le pivot devient attachable
        if ((a.Body == this.Bouche) && (b.Body is Pivot) && !this.attache)
        {
			// This is skipped while carrying, so touching another pivot then does not replace the
			// held one.
			this.attachable = true;
            // Separation does not clear col, so GetCol can still return the last pivot touched
            // after attachable has gone false.
            col = (Pivot)b.Body;
        }
        //Collision head to object
        if ((a.Body == this.structure ) && !(b.Body is Pivot) && !(b.Body is CorpsRoue) )
        {

            Vector2 relative = a.Body.LinearVelocity - b.Body.LinearVelocity;
            // The thresholds are checked from the top down; for example, a relative speed of 35
            // plays the big sound, 20 the normal one, and below 15 nothing plays.
            if (relative.Length() >= 30){
                // The position is sent before the event, so the sound plays where Update last
                // placed the head.
                g.SetSinglePosition(p);
                if (this.id == "iteteG")
                {
                    g.PostEvent("Play_BigAow");
                }
                else
                {
                    g.PostEvent("Play_BigAow");
                }
            }
            else if (relative.Length() >= 15)
            {
                g.SetSinglePosition(p);
                if (this.id == "iteteG")
                {
                    g.PostEvent("Play_Aow");
                }
                else
                {
                    g.PostEvent("Play_Aow");
                }
            }
            
            
        }

        // Contacts are never filtered out; the mouth is a sensor, so its touches still produce no
        // collision response.
        return true;
    }

    /// <summary>
    /// Allows to detect separation between head or mouth and else
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    public void Separation(Fixture a, Fixture b)
    {
        // Mirrors the attach condition, so while the head is carrying, leaving the pivot keeps
        // attachable true.
        if ((a.Body == this.Bouche) && (b.Body is Pivot) && !this.attache)
        {
            this.attachable = false;
        }
    }
    /// <summary>
    /// Return the body of the head
    /// </summary>
    /// <returns></returns>
    public Body GetStruct()
    {
        return structure;
    }
    /// <summary>
    /// Play Gnii sound when head gnii
    /// </summary>
    public void PlayGnii()
    {
        if (this.id == "iteteD"){
            g.PostEvent("Play_Gnii");
        }
        else  
        {
            g.PostEvent("Play_Gnii");
        }
    }
    /// <summary>
    /// Stop gnii sound when head don't gnii for some time
    /// </summary>
    public void StopGnii()
    {
        if (this.id == "iteteD")
        {
            g.PostEvent("Stop_Gnii");
        }
        else
        {
            g.PostEvent("Stop_Gnii");
        }
    }
    /// <summary>
    /// Play Uuh sound when snake fall
    /// </summary>
    public void PlayUuh()
    {
        if (this.id == "iteteD"){
            g.PostEvent("Play_Uuh");
        }
        else
        {
            g.PostEvent("Play_Uuh");
        }
    }
    /// <summary>
    /// Play Aah sound when you dont control a good the head
    /// </summary>
    public void PlayAah()
    {
        if (this.id == "iteteD"){
            g.PostEvent("Play_Aah");
        }
        else
        {
            g.PostEvent("Play_Aah");
        }
    }
    /// <summary>
    /// Play pliers open sound when A/X is pressed
    /// </summary>
    public void PlayJawClose()
    {
        // Only "iteteD" uses the R events; any other id, including an unset one, uses the L
        // events.
        if (this.id == "iteteD")
        {
            if (this.boostMax)
            {
                g.PostEvent("jawR_boost");
            }
            else
            {
                g.PostEvent("jawR");
            }
        }
        else
        {
            if (this.boostMax) g.PostEvent("jawL_boost");
            else g.PostEvent("jawL");
        }
    }
    /// <summary>
    /// Play plier close sound when A/X is not pressed
    /// </summary>
    public void PlayJawRelease()
    {
        if (this.id == "iteteD")
        {
            g.PostEvent("jawReleaseR");
        }
        else
        {
            g.PostEvent("jawReleaseL");
        }

    }

    /// <summary>
    /// Return the mouth body
    /// </summary>
    /// <returns></returns>
    public Body GetBouche()
    {
        return this.Bouche;
    }


    /// <summary>
    /// Return True if an object can be eat
    /// </summary>
    /// <returns></returns>
	public bool GetAttachable()
	{
		return this.attachable;
	}


    /// <summary>
    /// Permet d'atribuer si les pinces sont en train de l'objet ou non 
    /// </summary>
    /// <param name="b"></param>
	public void SetAttachable (bool b)
    {
        this.attachable = b;
    }


    /// <summary>
    /// Permet de resvoir si la tête est en train de porter l'objet actuellement ou non 
    /// </summary>
    /// <returns></returns>
	public bool GetAttache()
	{
		return this.attache;
	}

    /// <summary>
    /// Set true if the head carry an entity
    /// </summary>
    /// <param name="b">boolean</param>
	public void SetAttache(bool b)
	{
		this.attache = b;
	}

	/// <summary>
    /// Used when holding a free pivot
    /// </summary>
    /// <returns>The free pivot</returns>
    public Pivot GetCol()
	{
		return this.col;
	}

    /// <summary>
    /// Set to true if the head is normal (not evil)
    /// </summary>
    /// <param name="n"></param>
	public void SetNormal(bool n)
	{
		this.normal = n;
	}

    /// <summary>
    /// The id give by wwise (Left Head or Right HEad)
    /// </summary>
    /// <param name="i">id</param>
    public void SetId(string i)
    {
        // The id is also stored as the main body's UserData, so code holding only the body can
        // tell which head it belongs to.
        this.id = i;
        this.structure.UserData = i;
	}

    /// <summary>
    /// Set boost to looks and to "play" object
    /// </summary>
    /// <param name="b"></param>
    public void SetBoostmax(bool b)
    {
        // Boost only changes the event chosen at the next close, because SetOuverte(false) then
        // clears it.
        this.boostMax = b;
    }

    /// <summary>
    /// Return true when pinces are open
    /// </summary>
    /// <returns></returns>
    public bool GetOuverte()
    {
        return this.ouverte;
    }
    /// <summary>
    /// Set to true when pliers are open
    /// </summary>
    /// <param name="b"></param>
    public void SetOuverte(bool b)
    {
        // Closing plays the close event with the current boost and then resets it; opening plays
        // the release event. Calling this twice with the same value replays the sound.
        if (!b){
            this.PlayJawClose();
            boostMax = false;
        }
        else{
            this.PlayJawRelease();
        }
        ouverte = b;
        // The frame advances on every call, whether or not the state changed.
        _animation.NextFrame();
    }

    public void ApplyForce(Vector2 v)
    {
        // The force acts on the main body's centre, and the mouth follows through the joint.
        structure.ApplyForce(v);
    }

    public void Update(GameTime gt)
    {
        // Wwise gets physics X as X and physics Y as Z, with Y held at 0.
        this.p.Xposition = this.structure.Position.X;
        this.p.Zposition = this.structure.Position.Y;
        this.p.Yposition = 0;
    }

    /// <summary>
    /// Draw the head
    /// </summary>
    /// <param name="spriteBatch"></param>
    /// <param name="Camera"></param>
    /// <param name="angle"></param>
    public void Draw(SpriteBatch spriteBatch, Camera2D Camera, float angle)
    {

        // Using Camera.View draws the head in world space, so it moves with the camera.
        spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Camera.View);
        // The physics position is scaled by 64 × 0.375 = 24 pixels per unit, and the sprite by
        // (0.4, 0.45) × 0.38 ≈ (0.152, 0.171). The angle argument is added to the body's rotation.
        spriteBatch.Draw(this._animation.GetTexture(), this.Position * 64f * 0.375f, null, Color.White, this.structure.Rotation + angle, this._animation.GetOrigin(),new Vector2(0.4f, 0.45f) * 0.38f, SpriteEffects.None, 1);
        spriteBatch.End();
    }
    /// <summary>
    /// Overload to draw the head (used when the pliers are closed)
    /// </summary>
    /// <param name="spriteBatch"></param>
    /// <param name="Camera"></param>
    public void Draw(SpriteBatch spriteBatch, Camera2D Camera)
    {

        spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Camera.View);
        spriteBatch.Draw(this._animation.GetTexture(), this.Position * 64f * 0.375f, null, Color.White, this.structure.Rotation, this._animation.GetOrigin(),new Vector2(0.4f, 0.45f) * 0.38f, SpriteEffects.None, 1);
        spriteBatch.End();

    }
    /// <summary>
    /// Overload to draw the head (used when the pliers are closed) but not fixed to an object in the world
    /// </summary>
    /// <param name="spriteBatch"></param>
    /// <param name="Camera"></param>
    public void DrawTete(SpriteBatch spriteBatch, Camera2D Camera)
    {
        // Begin has no camera matrix, so the icon is drawn in fixed screen coordinates.
        spriteBatch.Begin();
        if (id=="iteteG")
        {
            // The left head's icon goes at (50, 50), and any other id at (1230, 50), 50 px in from
            // the right edge of the 1280-wide buffer.
            spriteBatch.Draw(_animation.GetTexture(), new Vector2(50,50), null,Color.White,0f,_animation.GetOrigin(),0.3f,SpriteEffects.None,1);
        }
        else
        {
            spriteBatch.Draw(_animation.GetTexture(), new Vector2(1230, 50), null, Color.White, 0f, _animation.GetOrigin(), 0.3f, SpriteEffects.None, 1);
        }
        spriteBatch.End();
    }

    /// <summary>
    /// Play attachment sound used when attached a pivot
    /// </summary>
    public void AttachePivot()
    {
        // Posts without updating the sound position, so the sound uses the last position sent.
        this.g.PostEvent("pivot");
    }
    /// <summary>
    /// Play detaching sound when detach a pivot
    /// </summary>
    public void DetachePivot()
    {
        this.g.PostEvent("pivotStop");
    }
}
