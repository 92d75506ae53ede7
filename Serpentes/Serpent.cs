/*
 * Builds and runs a snake from a chain of dynamic bodies laid along a straight path and joined by
 * revolute joints, with a Tete body jointed to each end. The collision and separation handlers on
 * the segments, the heads and the centre segment keep contact counters in step. Update reads the
 * left and right counters to set the airborne flag, grows each head's boost cooldown, works out
 * orientation from the end segments, and plays the stretch sound. The impulse methods spend those
 * cooldowns, and Draw puts one texture on each segment.
 */
using System;
using System.Collections.Generic;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework.Input.Touch;
using FarseerPhysics.SamplesFramework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Factories;
using FarseerPhysics.Common.PolygonManipulation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using WwiseSharp;

public class Serpent
{

	//--------------------------ATRIBUTS--------------------------//

	//Liste des segments seuls
	private List<Body> _softBodies;

	//Récupération du son du serpent
	private WwiseSharpGameObject g;
	/// <summary>
	/// Sound engine; the constructor registers game objects 1, 3 and 4 on it.
	/// </summary>
	private WwiseSharpEngine e;
	private WwiseSharpListenerPosition listenerSPT;

	//Variables d'atterrissage du serpent
	private Vector2 distance = new Vector2(0.0f, -0.25f);
	/// <summary>
	/// Passed with distance as the two anchors of every joint between consecutive segments.
	/// </summary>
	private Vector2 localAnchorB = new Vector2(0.0f, 0.05f);

	//Taille des segments
	private float largeursegments = 0.125f;
	/// <summary>
	/// Used for each segment's rectangle, for the circle's radius and for the head joint offset d.
	/// </summary>
	private float hauteursegments = 0.5f;

	//Serpent "En l'air ?"
	private bool enlair;

	//Nombre de segments
	private int nbsegments = 30;

	//Compteur de collision avec le sol et les murs
	private int nbcoldroite;
	/// <summary>
	/// Head and centre contact counters, raised in CollisionTetesCentre and lowered in
	/// SeparationTetesCentre.
	/// </summary>
	private int nbcolteteD;
	private int nbcolteteG;
	private int nbcolcentre;

	//Booleen permettant de savoir si le serpent a déclanché le son du bandelligne
	private bool lauchedelastique;





	//Sprite du serpent

	private Texture2D[] _softBodyBox;

	private Vector2 _origin;


	//Coordonnées du centre des formes
	private Vector2 centrecercle = new Vector2(0f, 0f);
	private Vector2 centresprite = new Vector2(-1f, 0f);

	//Bool permettant de savoir si le serpent est mobile ou non
	private bool normal = true;

	//Compteur des collisions
	private int nbcolgauche = -2;
	/// <summary>
	/// Starting at -2 makes enlair in Update need a left+right sum above zero, e.g. three ground
	/// contacts in all, before the snake counts as landed.
	/// </summary>
	private int nbcolseg = -2;
	/// <summary>
	/// Half-width of the middle band: with 30 segments centre is 14, so tier1 is 10 and tier2 is
	/// 18.
	/// </summary>
	private int ecart = 4;

	//Tete du serpent
	private Tete iteteD;
	private Tete iteteG;

	//Centre du serpent
	private int centre;
	private int tier1;
	private int tier2;

	//Elevation
	private float forceelevation;
	/// <summary>
	/// ElevationVentre uses this as the force, or a fifth of it (-20) when the heads are close.
	/// </summary>
	private float forceelevationBase = -100f;

	//Friction
	private float frictionmini = 1f;
	private float frictionmaxi = 7f;
	private float forcegene = 50f;

	private ContentManager _contentManager;

	//Le Super Booster !
	private float CouldownR;
	private float CouldownL;
	/// <summary>
	/// Cooldowns grow in milliseconds up to this cap, and the impulse scale is foceimpulmax /
	/// TimeToImpulse = 2 per millisecond.
	/// </summary>
	private float TimeToImpulse = 500f;
	private float foceimpulmax = 1000f;

	//Le mec bah il est mort
	private bool isDead;

	//Mais il peut encore bouger
	private Camera2D _camera;
	private bool _canMove = true;

	//Jheronimo
	private bool jeronimoLaunched;

	//--------------------------CONSTRUCTEUUUUUUR--------------------------//
	public Serpent(World _world, ContentManager contentManager, WwiseSharpEngine en, Camera2D camera)
	{
		//Récupération du son du serpent
		e = en;
		g = e.RegisterGameObject(1, "Serpent");
		listenerSPT = new WwiseSharpListenerPosition();

		// 30 / 2 - 1 gives 14, the first segment of the right-hand half in Collision.
		centre = nbsegments / 2 - 1;

		tier1 = centre - ecart;
		tier2 = centre + ecart;

		_camera = camera;

		_contentManager = contentManager;

		//Définition du chemin à suivre par les soft bodies
		Path _path = new Path();
		// Two points 12 units apart on y = 2; the segments are spread evenly between them.
		_path.Add(new Vector2(-40f, 2f));
		_path.Add(new Vector2(-28f, 2f));
		_path.Closed = false;

		//Liste des formes, ici un rectangle et un cercle
		List<Shape> shapes = new List<Shape>(2);
		// Each body made from the path gets both shapes, a rectangle and a circle.
		shapes.Add(new PolygonShape(PolygonTools.CreateRectangle(hauteursegments, largeursegments, centrecercle, 0f), 1f));

		CircleShape circle = new CircleShape(largeursegments, 1f);
		shapes.Add(circle);

		//Liaison entre les corps
		_softBodies = PathManager.EvenlyDistributeShapesAlongPath(_world, _path, shapes, BodyType.Dynamic, nbsegments);

		// Every segment starts at minimum friction and feeds the shared counters through Collision
		// and Separation.
		foreach (Body body in _softBodies)
		{

			body.Friction = frictionmini;

			body.OnCollision += Collision;
			body.OnSeparation += Separation;
		}

		//Attachement entre les segments
		PathManager.AttachBodiesWithRevoluteJoint(_world, _softBodies, distance, localAnchorB, false, true);


		// Création des Formes des Les Têtes 

		Loader _loader = new Loader(contentManager, Vector2.Zero);
		iteteD = new Tete(_world, _loader, "tete_droite", e.RegisterGameObject(3, "GOteteD"));
		iteteG = new Tete(_world, _loader, "tete_gauche", e.RegisterGameObject(4, "GOteteG"));

		// These ids are the strings DetacheTete compares against.
		iteteD.SetId("iteteD");
		iteteG.SetId("iteteG");
		
		// Positionnement des Têtes par rapport au corps du serpent

		iteteG.Position = new Vector2(-40, 0);
		iteteD.Position = new Vector2(-8, 0);

		// lienTeteG relie la tête gauche au premier segment, lienTeteD la tête droite au dernier

		List<Body> lienTeteG = new List<Body>();
		// A two-body list, head then first segment, so the joint helper links just that pair.
		lienTeteG.Add(iteteG.GetStruct());
		lienTeteG.Add(_softBodies[0]);

		List<Body> lienTeteD = new List<Body>();
		lienTeteD.Add(iteteD.GetStruct());
		lienTeteD.Add(_softBodies[_softBodies.Count - 1]);

		//Avec les attachements entre les têtes

		float d = hauteursegments * 3.0f / 2 - largeursegments;

		// The head anchors mirror each other in y (-0.2 left, +0.2 right).
		PathManager.AttachBodiesWithRevoluteJoint(_world, lienTeteG, new Vector2(0, -0.2f), new Vector2(d, 0), false, true);
		PathManager.AttachBodiesWithRevoluteJoint(_world, lienTeteD, new Vector2(0, 0.2f), new Vector2(d, 0), false, true);



		//Chargement du corps du serpent
		_softBodyBox = new Texture2D[29];

		for (int ii = 0; ii < _softBodyBox.Length; ii++)
		{
			_softBodyBox[ii] = _contentManager.Load<Texture2D>((ii + 1).ToString());
			// The outline is built from pixel data, simplified and recentred only to get a
			// centroid. _origin is overwritten each pass, so the last texture's value serves every
			// segment.
			uint[] data = new uint[_softBodyBox[ii].Width * _softBodyBox[ii].Height];
			_softBodyBox[ii].GetData(data);
			Vertices verticess = PolygonTools.CreatePolygon(data, _softBodyBox[ii].Width, false);
			verticess = SimplifyTools.ReduceByDistance(verticess, 4f);
			Vector2 centroid = -verticess.GetCentroid();
			verticess.Translate(ref centroid);
			_origin = -centroid;
		}

		// The centre segment now has this handler as well as Collision; the heads have only this
		// one.
		_softBodies[centre].OnCollision += CollisionTetesCentre;
		iteteG.GetStruct().OnCollision += CollisionTetesCentre;
		iteteD.GetStruct().OnCollision += CollisionTetesCentre;

		_softBodies[centre].OnSeparation += SeparationTetesCentre;
		iteteG.GetStruct().OnSeparation += SeparationTetesCentre;
		iteteD.GetStruct().OnSeparation += SeparationTetesCentre;


		_loader.LoadAll();

	}



	public void Update(GameTime gt)
	{
		iteteD.Update(gt);
		iteteG.Update(gt);

		// When the last segment is at or left of the first, the snake is reversed, and both heads
		// are told so.
		if ((_softBodies[_softBodies.Count - 1].Position.X - _softBodies[0].Position.X) <= 0)
		{
			normal = false;
			iteteG.SetNormal(normal);
			iteteD.SetNormal(normal);
		}
		else
		{
			normal = true;
			iteteG.SetNormal(normal);
			iteteD.SetNormal(normal);
		}

		// Cooldown grows by frame time; once past 500 it is clamped and the head flagged as at
		// full boost. The next frame adds time again, so it stays at or just above 500.
		if (CouldownR > TimeToImpulse)
		{
			CouldownR = TimeToImpulse;
			iteteD.SetBoostmax(true);
		}
		else
		{
			CouldownR += (float)gt.ElapsedGameTime.TotalMilliseconds;
		}

		if (CouldownL > TimeToImpulse)
		{
			CouldownL = TimeToImpulse;
			iteteG.SetBoostmax(true);
		}
		else
		{
			CouldownL += (float)gt.ElapsedGameTime.TotalMilliseconds;
		}

		// Recomputed every frame, so a value written through the Enlair setter lasts only until
		// the next Update.
		enlair = (nbcoldroite + nbcolgauche) <= 0;

		// Posts the stretch sound once when the heads are more than 18 apart; the flag resets only
		// when they come back within 18.
		if (Vector2.Distance(iteteD.Position, iteteG.Position) > 18)
		{
			if (!lauchedelastique)
			{
				lauchedelastique = true;
				g.PostEvent("Play_Elastique");
			}
		}
		else lauchedelastique = false;

	}//End Update

	// ------------------ METHODES -------------------

	public bool Enlair
	{
		// Overridden by the next Update.
		set
		{
			enlair = value;
		}
		get
		{
			return enlair;
		}
	}

	public Tete GetTeteG()
	{
		return iteteG;
	}

	public bool GetElastiqueLaunched()
	{
		return lauchedelastique;
	}

	public Tete GetTeteD()
	{
		return iteteD;
	}

	public int Getnbsegments()
	{
		return nbsegments;
	}

	public Body Getseg(int i)
	{
		return _softBodies[i];
	}

	public int GetTier1()
	{
		return tier1;
	}

	public int GetTier2()
	{
		return tier2;
	}

	public bool Getnormal()
	{
		return normal;
	}

	public int Geticentre()
	{
		return centre;
	}

	public int GetNbcolSeg()
	{
		return nbcolseg;
	}

	/// <summary>
	/// The sum Update tests to decide enlair.
	/// </summary>
	public int GetNbcolAutres()
	{
		return nbcoldroite + nbcolgauche;
	}

	public int GetNbcolDroite()
	{
		return nbcoldroite;
	}

	public int GetNbcolGauche()
	{
		return nbcolgauche;
	}

	public int GetNbcolteteD()
	{
		return nbcolteteD;
	}

	public int GetNbcolteteG()
	{
		return nbcolteteG;
	}

	public int GetNbcolcentre()
	{
		return nbcolcentre;
	}

	public WwiseSharpGameObject GetGOspt()
	{
		return g;
	}

	/// <summary>
	/// With a zero vector the push points opposite the head's facing. Its size is 2 × cooldown −
	/// 25, scaled by 1 + contacts/9 with integer division. Full cooldown gives 975, and 9 to 17
	/// right contacts double it to 1950. The cooldown then resets.
	/// </summary>
	public void ImpulsionD(Vector2 v)
	{
		double angle = iteteD.Rotation;

		if (v == Vector2.Zero)
		{
			// C# remainder keeps the sign, so a negative result is shifted by 2π: rotation -3.5
			// gives -0.358, then 5.925.
			angle = angle % (2 * Math.PI) + Math.PI;
			if (angle < 0)
				angle += 2 * Math.PI;
			v = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));

		}
		iteteD.ApplyForce(v * (CouldownR * (foceimpulmax / TimeToImpulse) - 25) * (1 + nbcoldroite / 9));
		CouldownR = 0f;
	}

	public void ImpulsionG(Vector2 v)
	{
		double angle = iteteG.Rotation;


		if (v == Vector2.Zero)
		{
			angle = angle % (2 * Math.PI) + Math.PI;
			if (angle < 0)
				angle += 2 * Math.PI;
			v = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));

		}

		// nbcolgauche starts at -2, and -2/9 is 0, so the factor stays 1 until nine contacts.
		iteteG.ApplyForce(v * (CouldownL * (foceimpulmax / TimeToImpulse) - 25) * (1 + nbcolgauche / 9));
		CouldownL = 0f;
	}

	public void DrawTete(SpriteBatch spriteBatch, Camera2D Camera)
	{
		iteteG.DrawTete(spriteBatch, Camera);
		iteteD.DrawTete(spriteBatch, Camera);
	}

	//Fonction REvant soulever le serpent
	public void ElevationVentre()
	{
		// Plain Euclidean distance between the two head positions.
		float distancetetes = (float)(Math.Sqrt(((Math.Abs(iteteD.Position.X - iteteG.Position.X) * Math.Abs(iteteD.Position.X - iteteG.Position.X)) + ((Math.Abs(iteteD.Position.Y - iteteG.Position.Y) * Math.Abs(iteteD.Position.Y - iteteG.Position.Y))))));


		float distancebase = 7f;
		if (distancetetes < distancebase)
		{
			forceelevation = forceelevationBase / 5;
		}
		else
		{
			forceelevation = forceelevationBase;
		}

		// Resets the middle band's friction, zeroes it on the centre segment, then pushes only
		// that segment.
		for (int i = tier1; i <= tier2; i++)
		{
			_softBodies[i].Friction = frictionmini;
		}

		_softBodies[centre].Friction = 0;

		_softBodies[centre].ApplyForce(new Vector2(0, forceelevation));

	}

	public Vector2 GetCenterPosition()
	{
		// Index Count/2 is 15, one past centre; the position is multiplied by 64.
		return _softBodies[_softBodies.Count / 2].Position * 64f;
	}

	/// <summary>
	/// Returning true keeps the contact active in Farseer.
	/// </summary>
	public bool Collision(Fixture a, Fixture b, FarseerPhysics.Dynamics.Contacts.Contact c)
	{
		//Si c'est un contact entre deux segments
		if (_softBodies.Contains(a.Body) && _softBodies.Contains(b.Body))
		{
			nbcolseg++;
		}
		//Sinon si l'objet entrant en collision n'est pas un Pivot, n'est pas un senseur, et qu'il n'appartient pas aux Soft Bodies
		else if (!(a.Body is Pivot)
		&& !(a.Body.FixtureList[0].IsSensor) && !(a.Body is FarseerPhysics.CorpsRoue)
		&& !(b.Body is Pivot) && !(b.Body.FixtureList[0].IsSensor) 
		&& !(b.Body is FarseerPhysics.CorpsRoue))
		{
			// Indices 0–13 are left, 14–29 right; only a.Body is looked up.
			List<Body> gauche = _softBodies.GetRange(0, centre);
			List<Body> droite = _softBodies.GetRange(centre, _softBodies.Count - centre);

			if (gauche.Contains(a.Body))
			{
				nbcolgauche += 1;
			}
			if (droite.Contains(a.Body))
			{
				nbcoldroite += 1;
			}
		}

		//Désactive son jérominateur
		if ((nbcoldroite + nbcolgauche) > 5 && jeronimoLaunched || (iteteD.GetAttache() || iteteG.GetAttache()))
		{
			jeronimoLaunched = false;
			g.PostEvent("Stop_Jeronimo");
		}

		return true;
	}

	/// <summary>
	/// Must use exactly the same filters as Collision, or the counters drift away from the real
	/// contact count.
	/// </summary>
	public void Separation(Fixture a, Fixture b)
	{

		if (_softBodies.Contains(a.Body) && _softBodies.Contains(b.Body))
		{
			nbcolseg--;

		}
		else if (!(a.Body is Pivot)
		&& !(a.Body.FixtureList[0].IsSensor) && !(a.Body is FarseerPhysics.CorpsRoue)
		&& !(b.Body is Pivot) && !(b.Body.FixtureList[0].IsSensor)
		&& !(b.Body is FarseerPhysics.CorpsRoue))
		{
			List<Body> gauche = _softBodies.GetRange(0, centre);
			List<Body> droite = _softBodies.GetRange(centre, _softBodies.Count - centre);

			if (gauche.Contains(a.Body))
			{
				nbcolgauche -= 1;
			}
			if (droite.Contains(a.Body))
			{
				nbcoldroite -= 1;
			}
		}
	}

	/// <summary>
	/// Counts contacts with outside bodies for the left head, the right head and the centre
	/// segment. Unlike Collision, sensors are not filtered out.
	/// </summary>
	public bool CollisionTetesCentre(Fixture a, Fixture b, FarseerPhysics.Dynamics.Contacts.Contact c)
	{
		//Compteur des collisions sur les tetes
		if (a.Body == iteteG.GetStruct() && !_softBodies.Contains(b.Body) && b.Body != iteteG.GetStruct() && b.Body != iteteD.GetStruct() && !(b.Body is Pivot))
		{
			nbcolteteG += 1;
		}
		if (a.Body == iteteD.GetStruct() && !_softBodies.Contains(b.Body) && b.Body != iteteG.GetStruct() && b.Body != iteteD.GetStruct() && !(b.Body is Pivot))
		{
			nbcolteteD += 1;
		}

		if (a.Body == _softBodies[centre] && !_softBodies.Contains(b.Body) && b.Body != iteteG.GetStruct() && b.Body != iteteD.GetStruct() && !(b.Body is Pivot))
		{
			nbcolcentre += 1;
		}

		// Touching a Mort stops camera tracking and marks death; SetPosition undoes both.
		if (b.Body is FarseerPhysics.Mort)
		{
			_camera.EnablePositionTracking = false;
			isDead = true;
		}

		// The heads touching each other plays a sound.
		if ((a.Body == iteteG.GetStruct() && b.Body == iteteD.GetStruct()) || (b.Body == iteteG.GetStruct() && a.Body == iteteD.GetStruct()))
		{
			g.PostEvent("Play_Touch");
		}

		return true;
	}

	public void SeparationTetesCentre(Fixture a, Fixture b)
	{
		if (a.Body == iteteG.GetStruct() && !_softBodies.Contains(b.Body) && b.Body != iteteG.GetStruct() && b.Body != iteteD.GetStruct() && !(b.Body is Pivot))
		{
			nbcolteteG -= 1;
		}
		if (a.Body == iteteD.GetStruct() && !_softBodies.Contains(b.Body) && b.Body != iteteG.GetStruct() && b.Body != iteteD.GetStruct() && !(b.Body is Pivot))
		{
			nbcolteteD -= 1;
		}

		if (a.Body == _softBodies[centre] && !_softBodies.Contains(b.Body) && b.Body != iteteG.GetStruct() && b.Body != iteteD.GetStruct() && !(b.Body is Pivot))
		{
			nbcolcentre -= 1;
		}
	}

	/// <summary>
	/// Segment positions are scaled by 64 × 0.375 = 24. Rotation is offset by 1.55, and the scale
	/// is (0.19, 0.171). The loop draws segments 0–28, and the right head is drawn turned by π.
	/// </summary>
	public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D Camera)
	{

		spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Camera.View);
		for (int i = 0; i < nbsegments - 1; i++)
		{
			spriteBatch.Draw(_softBodyBox[i], Getseg(i).Position * 64f * 0.375f, null, Color.White, Getseg(i).Rotation - 1.55f, _origin, new Vector2(0.5f, 0.45f) * 0.38f, SpriteEffects.None, 1.0f);
		}
		spriteBatch.End();

		iteteG.Draw(spriteBatch, Camera);
		iteteD.Draw(spriteBatch, Camera, (float)(Math.PI));
	}

	/// <summary>
	/// Lays the snake out horizontally around position. Indices below 15 go left at -0.2i and the
	/// rest go right at +0.2i, so 14 sits at -2.8 and 15 at +3.0.
	/// </summary>
	public void SetPosition(Vector2 position)
	{
		iteteD.SetAttachable(false);
		iteteG.SetAttachable(false);

		position += new Vector2(0f, 0f);

		int i = 0;
		while (i < _softBodies.Count)
		{
			if (i < _softBodies.Count / 2)
			{
				_softBodies[i].SetTransform(position + new Vector2(-i * 0.2f, 0f), -1.5f);
			}
			else
			{
				_softBodies[i].SetTransform(position + new Vector2(i * 0.2f, 0f), -1.5f);
			}
			i++;
		}
		// The loop leaves i at 30, so i is 31 here, putting the heads and mouths at ±7.75.
		i++;
		iteteD.Position = position + new Vector2(i * 0.25f, 0.01f);
		iteteD.Rotation = (float)(Math.PI);
		iteteG.Position = position + new Vector2(-i * 0.25f, 0.01f);
		iteteD.GetBouche().Position = position + new Vector2(i * 0.25f, 0.01f);
		iteteG.GetBouche().Position = position + new Vector2(-i * 0.25f, 0.01f);

		// A respawn after death turns camera tracking back on.
		if (isDead)
		{
			_camera.EnablePositionTracking = true;
			isDead = false;
		}

	}

	/// <summary>
	/// Acts on index Count/2 (15), the same segment as GetCenterPosition.
	/// </summary>
	public void SetCenterStatic(bool isStatic)
	{
		if (isStatic)
		{
			_softBodies[_softBodies.Count / 2].BodyType = BodyType.Static;
		}
		else
		{
			_softBodies[_softBodies.Count / 2].BodyType = BodyType.Dynamic;
		}

	}

	public List<Body> GetListSeg()
	{
		return _softBodies;
	}

	public bool IsDead()
	{
		return isDead;
	}

	public void CanMoveOrNot(bool canMove)
	{
		_canMove = canMove;
	}

	public bool CanMove()
	{
		return _canMove;
	}

	/// <summary>
	/// s must match an id set by SetId. Before detaching one head, the Jeronimo sound plays if the
	/// other head moves faster than 15.
	/// </summary>
	public void DetacheTete(String s)
	{
		if (s == "iteteD")
		{
			if (iteteG.LinearVelocity.Length() > 15)
			{
				g.PostEvent("Play_Jeronimo");
				jeronimoLaunched = true;
			}
			iteteD.DetachePivot();
		}

		if (s == "iteteG")
		{
			if (iteteD.LinearVelocity.Length() > 15)
			{
				g.PostEvent("Play_Jeronimo");
				jeronimoLaunched = true;
			}

			iteteG.DetachePivot();
		}
		
	}

}// End Serpent
