/*
 * Builds a shatter effect: a new object collects renderers, splits their meshes into separate
 * triangles once, gives the materials copies owned by the effect, and switches on the SHATTER_ON
 * shader keyword with its parameters. The expected order is New, then AddObject or AddObjects,
 * then Run; Update then animates the falloff radius for Create and Destroy. Finish switches the
 * keyword off, calls the callback and destroys the effect object. A static set shared by all
 * instances records which meshes are already split.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Shatterizer : MonoBehaviour
{
    private List<Renderer> meshes;
    private Dictionary<Material, Material> copiedMaterials;
    private bool isActive;

    public ShatterMode mode;
    public Vector3 origin;
    public float strength;
    public float radius;
    public float alphaFalloffFactor;
    public float speed;
    public float rotationFactor = 0.5f;
    public float rotationSpeed = 0.2f;
    public System.Action callback;

    public enum ShatterMode
    {
        Destroy,
        Create,
        Permanent,      //          no animation
        AngerSpot
    }

    /// <summary>
    /// Shared by all instances so a mesh is split only once; OnDestroy clears it.
    /// </summary>
    private static HashSet<Mesh> preparedMeshes = new HashSet<Mesh>();

    public static Shatterizer New( ShatterMode shatterMode )
    {
        var gameObject = new GameObject( "ShatterEffect" );
        var shatter = gameObject.AddComponent<Shatterizer>();

        shatter.mode = shatterMode;
        shatter.origin = Vector3.zero;
        shatter.strength = 9.0f;
        shatter.alphaFalloffFactor = 1.0f;
        shatter.speed = 20.0f;

        // Create starts at 60 and shrinks to 0, the other modes start at 0; at speed 20 a full
        // sweep takes 3 seconds.
        if ( shatterMode == ShatterMode.Create )
            shatter.radius = 60.0f;
        else
            shatter.radius = 0.0f;
        
        shatter.callback = null;

        shatter.meshes = new List<Renderer>();
        shatter.copiedMaterials = new Dictionary<Material, Material>();

        shatter.isActive = false;

        return shatter;
    }

    public void AddObject( GameObject obj )
    {
        if ( obj.GetComponentInChildren<MeshRenderer>() != null )
        {
            meshes.AddRange( obj.GetComponentsInChildren<MeshRenderer>() );

            var filters = obj.GetComponentsInChildren<MeshFilter>();
            foreach ( var filter in filters )
            {
                // Reading MeshFilter.mesh gives the filter its own mesh instance, and that
                // instance is what gets split and remembered.
                if ( preparedMeshes.Contains( filter.mesh ) )
                    continue;

                MeshFactory.SplitIntoIndividualTriangles( filter.mesh );
                preparedMeshes.Add( filter.mesh );
            }
        }

        if ( obj.GetComponentInChildren<SkinnedMeshRenderer>() != null )
        {
            meshes.AddRange( obj.GetComponentsInChildren<SkinnedMeshRenderer>() );

            var filters = obj.GetComponentsInChildren<MeshFilter>();
            foreach ( var filter in filters )
            {
                if ( preparedMeshes.Contains( filter.mesh ) )
                    continue;

                MeshFactory.SplitIntoIndividualTrianglesSkinnedMesh( filter.mesh );

                preparedMeshes.Add( filter.mesh );
                // The skinned renderer is pointed at the split mesh so it draws the triangles.
                filter.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh = filter.mesh;
            }
        }
    }

    public void AddObjects( IEnumerable<GameObject> objects )
    {
        foreach ( var obj in objects )
            AddObject( obj );
    }

    public void RemoveNull()
    {
        // Renderers destroyed since they were added are dropped before each use.
        meshes.RemoveAll( (x) => { return x==null; } );
    }

    public void Run()
    {
        var levelManager = LevelManager.Instance();
        
        if ( levelManager == null )
        {
            foreach ( var mesh in meshes )
            {
                // Without a LevelManager each renderer simply gets its own material instance.
                mesh.material = mesh.material;
            }
        }
        else
        {

            foreach ( var mesh in meshes )
            {
                Material copiedMaterial;
                // Renderers sharing a material share one copy: A and B use M, A gets copy M' and M
                // maps to M', so B reuses M'.
                copiedMaterials.TryGetValue( mesh.sharedMaterial, out copiedMaterial );

                if ( copiedMaterial != null )
                {
                    mesh.sharedMaterial = copiedMaterial;
                    continue;
                }

                var original = mesh.sharedMaterial;
                /* get a unique instance for this renderer */
                mesh.material = mesh.material;
                copiedMaterials[original] = mesh.sharedMaterial;
                // The copy also maps to itself, so a renderer already using it keeps it.
                copiedMaterials[mesh.sharedMaterial] = mesh.sharedMaterial;
            }
        }
        
        // Parameters are written only after the materials belong to this effect.
        UpdateShatterParameters();

        isActive = true;
    }

    public void Update()
    {
        if ( isActive == false )
            return;

        RemoveNull();

        if ( mode == ShatterMode.Create || mode == ShatterMode.Destroy)
        {
            // Destroy grows the radius and Create shrinks it; a 0.02 s frame moves it by 0.4.
            float sign = (mode == ShatterMode.Destroy) ? 1.0f : -1.0f;
            float delta = Time.deltaTime * speed * sign;

            radius = Mathf.Clamp( radius + delta, 0.0f, 60.0f );
            foreach ( var mesh in meshes )
                mesh.sharedMaterial.SetFloat( "_ShatterFalloffSize", radius );
        }
        else if ( mode == ShatterMode.AngerSpot )
        {
            foreach ( var mesh in meshes )
            {
                mesh.sharedMaterial.SetFloat( "_ShatterFalloffSize", 0.0f );
                // The position is moved far off each frame, so any later UpdateLocally origin is
                // closer and is taken.
                mesh.sharedMaterial.SetVector( "_ShatterPosition", new Vector3( -1000.0f, -1000.0f, 0.0f ) );
            }
        }

        // Permanent and AngerSpot never finish here; they end only through Finish or FinishAll.
        if ( mode == ShatterMode.Destroy && radius > 59.99f
            || mode == ShatterMode.Create && radius < Mathf.Epsilon )
        {
            Finish();
        }
    }

    public void Finish()
    {
        // The guard lets the callback run at most once.
        if ( isActive == false )
            return;
        RemoveNull();
        
        foreach ( var mesh in meshes )
            mesh.sharedMaterial.DisableKeyword( "SHATTER_ON" );
        isActive = false;
        
        if ( callback != null )
            callback();
        DestroyObject(gameObject);
    }

    public void UpdateShatterParameters()
    {
        foreach ( var mesh in meshes )
        {
            if ( mesh == null )
                continue;

            Material material = mesh.sharedMaterial;
            material.EnableKeyword( "SHATTER_ON" );
            material.SetVector( "_ShatterPosition", origin );
            material.SetFloat( "_ShatterStrength", strength );
            material.SetFloat( "_ShatterAlphaFalloffFactor", alphaFalloffFactor );
            material.SetFloat( "_ShatterFalloffSize", radius );
            material.SetColor( "_Color", material.color );
        }
    }

    public void UpdateLocally( CircleCollider2D circle, Vector3 origin, float strength, float radius )
    {
        foreach ( var mesh in meshes )
        {
            if ( !Utilities.DoIntersect( circle, mesh.bounds ) )
                continue;
            
            var material = mesh.sharedMaterial;

            Vector3 thisPosition = origin - mesh.bounds.center;
            Vector3 currentPosition = (Vector3)material.GetVector( "_ShatterPosition" ) - mesh.bounds.center;

            // Each renderer keeps whichever origin lies nearest its bounds center.
            if ( thisPosition.sqrMagnitude < currentPosition.sqrMagnitude )
            {
                material.SetVector( "_ShatterPosition", origin );
                material.SetFloat( "_ShatterStrength", strength );
                material.SetFloat( "_ShatterFalloffSize", radius );
                material.SetColor( "_Color", material.color );
            }
        }
    }

    public static void FinishAll()
    {
        var shatters = FindObjectsOfType<Shatterizer>();
        foreach ( var shatter in shatters )
            shatter.Finish();
    }

    void OnDestroy()
    {
        // The split-mesh set is cleared once no more than one Shatterizer is found.
        if ( preparedMeshes != null && FindObjectsOfType<Shatterizer>().Length <= 1 )
            preparedMeshes.Clear();
    }
}
