/*
 * Stand-in for the game's native library "mc" (not the real one): the four functions that
 * SPhysicManager imports. It has no world data, so every cell that a checked box overlaps counts
 * as a block; the real library keeps only the solid ones.
 */
#include <math.h>
#include <stdlib.h>

typedef struct { float x, y, z; } Vector3;
typedef struct { int x, y, z; } Vector3i;

/* the boxes of this pass, in cells, and the cells of this pass that were already given */
static Vector3i *froms, *tos, *given;
static int boxCount, boxCapacity, givenCount, givenCapacity;

static int InBoxes(Vector3i c)
{
    for (int i = 0; i < boxCount; i++)
        if (c.x >= froms[i].x && c.x <= tos[i].x && c.y >= froms[i].y && c.y <= tos[i].y
            && c.z >= froms[i].z && c.z <= tos[i].z)
            return 1;
    return 0;
}

static int Given(Vector3i c)
{
    for (int i = 0; i < givenCount; i++)
        if (given[i].x == c.x && given[i].y == c.y && given[i].z == c.z)
            return 1;
    return 0;
}

static void Give(Vector3i c)
{
    if (givenCount == givenCapacity)
    {
        givenCapacity = givenCapacity * 2 + 16;
        given = realloc(given, givenCapacity * sizeof(Vector3i));
    }
    given[givenCount++] = c;
}

/* begins a pass and forgets the last one */
void PhysicBoxStart(void)
{
    boxCount = 0;
    givenCount = 0;
}

/* adds a box in world coordinates; its cells are floor(from) to floor(to) on each axis */
void AddCheckBounds(Vector3 from, Vector3 to)
{
    if (boxCount == boxCapacity)
    {
        boxCapacity = boxCapacity * 2 + 4;
        froms = realloc(froms, boxCapacity * sizeof(Vector3i));
        tos = realloc(tos, boxCapacity * sizeof(Vector3i));
    }
    froms[boxCount] = (Vector3i){ (int)floorf(from.x), (int)floorf(from.y), (int)floorf(from.z) };
    tos[boxCount] = (Vector3i){ (int)floorf(to.x), (int)floorf(to.y), (int)floorf(to.z) };
    boxCount++;
}

/* true when the cell lies in a box of this pass; the cell then has its collider */
int HaveBox(Vector3i box)
{
    if (!InBoxes(box))
        return 0;
    if (!Given(box))
        Give(box);
    return 1;
}

/* gives, one a call, each cell of this pass's boxes that has no collider yet; 0 when none is left */
int GetBox(Vector3i *box)
{
    for (int i = 0; i < boxCount; i++)
        for (int x = froms[i].x; x <= tos[i].x; x++)
            for (int y = froms[i].y; y <= tos[i].y; y++)
                for (int z = froms[i].z; z <= tos[i].z; z++)
                {
                    Vector3i c = { x, y, z };
                    if (!Given(c))
                    {
                        Give(c);
                        *box = c;
                        return 1;
                    }
                }
    return 0;
}
